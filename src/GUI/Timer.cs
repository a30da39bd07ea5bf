/*
 * Shows the elapsed level time in a child Text and matches its colour to the background style.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Game;

namespace GUI
{
	public class Timer : MonoBehaviour
	{
		Text timeTextField;
		float time;

		void Start()
		{
			timeTextField = GetComponentInChildren<Text>();
			timeTextField.text = "0.0";
            timeTextField.color = Game.GameData.Instance.backgroundStyle == 0 ? Color.white : Color.black;
            // The parent's label gets the same colour as the timer digits.
            transform.parent.GetComponent<Text>().color = timeTextField.color;
        }

		void FixedUpdate()
		{
			if (!LevelManager.Instance.completed && LevelManager.Instance.active)
            {
                // Adds one physics step per call, so at 0.02 s steps, 50 steps show "1.0".
                time += Time.fixedDeltaTime;
                timeTextField.text = String.Format("{0:f1}", time);
            }
		}
    }



}
