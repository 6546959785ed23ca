/*
 * On the first enable only, resets this object's UiTween animations forward; later enables skip
 * the reset.
 */
using UnityEngine;
using LannoRen.AiTweens;

public class FastBlurOnAwake : MonoBehaviour {
	[System.NonSerialized]
	bool
		firstFrame = true;

    void OnEnable()
    {
        if (firstFrame)
        {
            GetComponent<UiTween>().RecursiveResetAnimation(PlayDirection.Forward);

            firstFrame = false;
        }

    }
}
