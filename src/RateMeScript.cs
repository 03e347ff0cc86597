using UnityEngine;

public class RateMeScript : MonoBehaviour
{
    public delegate void RateMeHandler();
    public static RateMeHandler OnRateMeClicked = () => { };

    public void RateMeClick()
    {
        OnRateMeClicked();
    }
}
