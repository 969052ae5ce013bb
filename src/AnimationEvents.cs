/*
 * Asset data that lists, for each animation name, named events, each tied to an integer frame
 * number in that animation.
 */
using System;
using UnityEngine;



public class AnimationEvents : ScriptableObject {
	public AnimationData[] m_animations;



	[Serializable]
	public class AnimationData {
		public string m_animationName;
		public EventData[] m_events;
	};



	[Serializable]
	public class EventData {
		public string m_eventName;
		public int m_frame;
	};
};
