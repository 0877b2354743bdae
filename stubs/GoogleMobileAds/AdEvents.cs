// Stand-in for the Google Mobile Ads plug-in's main-thread dispatcher: the SDK's answers to a
// request arrive on a later frame, so they are queued here and delivered on the next engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	internal class AdEvents : MonoBehaviour
	{
		private static AdEvents instance;
		private readonly List<Action> queue = new List<Action>();

		public static void Post(Action answer)
		{
			if (instance == null)
			{
				GameObject obj = new GameObject("GoogleMobileAdsEvents");
				DontDestroyOnLoad(obj);
				instance = obj.AddComponent<AdEvents>();
			}
			instance.queue.Add(answer);
		}

		private void Update()
		{
			if (queue.Count == 0)
			{
				return;
			}
			Action[] answers = queue.ToArray();
			queue.Clear();
			foreach (Action answer in answers)
			{
				answer();
			}
		}
	}
}
