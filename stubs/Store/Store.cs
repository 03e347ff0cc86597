// Stand-in for the app store's billing service: every purchase is refused (unpaid). Only code among
// the tests may give it another answer.
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public static class Store
{
    internal static Func<string, bool> Answer = productId => false;

    public static void Buy(string productId, Action<bool> onResult)
    {
        bool paid = Answer(productId);
        Engine.Print("store " + productId + (paid ? " paid" : " refused"));
        onResult(paid);
    }
}
