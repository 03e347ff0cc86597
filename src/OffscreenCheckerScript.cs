/*
 * Computes the main camera's visible edges once in Awake and tests this object's position against
 * them. The Part checks report touching or passing an edge, and the full checks report lying more
 * than one block size beyond it.
 */
using UnityEngine;

public class OffscreenCheckerScript : MonoBehaviour {	
	float _leftMax;
	float _rightMax;
	float _topMax;
	float _bottomMax;
	
	void Awake () {
		Camera c = Camera.main;
		
		_rightMax = c.orthographicSize * c.aspect + c.transform.position.x;
		// Left and bottom are the negated right and top values, so the bounds are symmetric about
		// zero rather than about the camera position.
		_leftMax = -1f*_rightMax;
		
		_topMax = c.orthographicSize + c.transform.position.y;
		_bottomMax = -1f*_topMax;
	}
	
	public bool IsOffscreenX(){
		if(transform.position.x > _rightMax + StaticMeasuresScript.Instance.GetBlockSize() ||
			transform.position.x < _leftMax - StaticMeasuresScript.Instance.GetBlockSize()){
			return true;
		}
		return false;
	}
	
	public bool IsOffscreenY(){
		if(transform.position.y > _topMax + StaticMeasuresScript.Instance.GetBlockSize() ||
			transform.position.y < _bottomMax - StaticMeasuresScript.Instance.GetBlockSize()){
			return true;
		}
		return false;
	}
	
	public bool IsPartOffscreenX(){
		if(transform.position.x >= _rightMax ||
			transform.position.x <= _leftMax){
			return true;
		}
		return false;
	}
	
	public bool IsPartOffscreenY(){
		if(transform.position.y >= _topMax ||
			transform.position.y <= _bottomMax){
			return true;
		}
		return false;
	}
}
