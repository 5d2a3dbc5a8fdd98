// Stand-in for TouchKit's swipe recogniser: a touch that ends at least minimumDistance pixels from
// where it began is a swipe along its larger axis; if that direction is one asked for, the event
// fires with completedSwipeDirection set.
using System;
using System.Collections.Generic;
using UnityEngine;

[Flags]
public enum TKSwipeDirection {
	Left = 1,
	Right = 2,
	Up = 4,
	Down = 8,
	Horizontal = Left | Right,
	Vertical = Up | Down,
	All = Horizontal | Vertical
}

public class TKSwipeRecognizer {
	public event Action<TKSwipeRecognizer> gestureRecognizedEvent;
	public TKSwipeDirection completedSwipeDirection;
	public float minimumDistance = 100f;

	TKSwipeDirection swipesToDetect;
	Dictionary<int, Vector2> starts = new Dictionary<int, Vector2>();

	public TKSwipeRecognizer(TKSwipeDirection swipesToDetect) {
		this.swipesToDetect = swipesToDetect;
	}

	internal void processTouches(Touch[] touches) {
		foreach(Touch touch in touches) {
			Vector2 start;
			switch(touch.phase) {
				case TouchPhase.Began:
					starts[touch.fingerId] = touch.position;
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					// A touch first seen moving started where its last step began.
					if(!starts.ContainsKey(touch.fingerId))
						starts[touch.fingerId] = touch.position - touch.deltaPosition;
					break;
				case TouchPhase.Ended:
					if(!starts.TryGetValue(touch.fingerId, out start))
						start = touch.position - touch.deltaPosition;
					starts.Remove(touch.fingerId);
					recognize(touch.position - start);
					break;
				case TouchPhase.Canceled:
					starts.Remove(touch.fingerId);
					break;
			}
		}
	}

	void recognize(Vector2 travel) {
		if(travel.magnitude < minimumDistance)
			return;
		TKSwipeDirection direction;
		if(Mathf.Abs(travel.x) > Mathf.Abs(travel.y))
			direction = travel.x < 0 ? TKSwipeDirection.Left : TKSwipeDirection.Right;
		else
			direction = travel.y < 0 ? TKSwipeDirection.Down : TKSwipeDirection.Up;
		if((direction & swipesToDetect) == 0)
			return;
		completedSwipeDirection = direction;
		if(gestureRecognizedEvent != null)
			gestureRecognizedEvent(this);
	}
}
