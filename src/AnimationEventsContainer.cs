/*
 * Asset that pairs Animation components with AnimationEvents assets, one binding per array entry,
 * and holds no logic.
 */
using System;
using UnityEngine;



public class AnimationEventsContainer : ScriptableObject {
	public AnimationEventBinding[] m_animationEventBindings;



	[Serializable]
	public class AnimationEventBinding {
		public UnityEngine.Animation m_animation;
		public AnimationEvents m_animationEvents;
	};
};
