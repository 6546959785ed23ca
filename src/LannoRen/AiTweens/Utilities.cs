/*
 * Static helpers: one checks whether a transform is laid out by a horizontal or vertical layout
 * group, one maps a PlayOption to the continuous PlayDirection it implies, and one forces an
 * AnimationCurve's end keys to the shape named by a CurveType.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LannoRen.AiTweens
{
    public static class Utilities
    {
        public static bool CheckIfLayoutElement(Transform transform)
        {
            bool onLayout = false;
            // A root transform has no parent group and so never counts as a layout element.
            if (transform.parent != null)
            {
                // Only horizontal and vertical groups count; GridLayoutGroup does not derive from
                // this type.
                onLayout = transform.parent.GetComponent<HorizontalOrVerticalLayoutGroup>() != null;
            }
            // A component such as LayoutElement with ignoreLayout set takes the element out of its
            // parent's layout.
            ILayoutIgnorer ignore = transform.GetComponent<ILayoutIgnorer>();
            if (ignore != null)
                onLayout = onLayout && !ignore.ignoreLayout;
            return onLayout;
        }
        public static PlayDirection TranslatePlayOption(PlayOption playOption)
        {
            // Only FORWARD and BACKWARD map to motion; every other option, including the steps,
            // maps to Pause, as does any value not listed.
            switch (playOption)
            {
                case PlayOption.NONE:
                    return PlayDirection.Pause;

                case PlayOption.START:
                    return PlayDirection.Pause;

                case PlayOption.STEP_BACKWARD:
                    return PlayDirection.Pause;

                case PlayOption.BACKWARD:
                    return PlayDirection.Backward;

                case PlayOption.FORWARD:
                    return PlayDirection.Forward;

                case PlayOption.STEP_FORWARD:
                    return PlayDirection.Pause;

                case PlayOption.RESET_TO_END:
                    return PlayDirection.Pause;

                case PlayOption.PAUSE:
                    return PlayDirection.Pause;

            }
            return PlayDirection.Pause;

        }

        public static void FixCurve(ref AnimationCurve curve, CurveType curveType, bool reset)
        {
            // Reset removes all keys, so the empty-curve branch below then builds a default shape.
            if (reset)
            {
                while (curve.length > 0)
                { curve.RemoveKey(0); }
            }

            if (curve.length == 0)
            {
                // An empty curve gets its default shape; zeroZero and oneOne add a middle key at
                // 0.5 to make a peak or a dip.
                switch (curveType)
                {
                    case CurveType.zeroZero:
                        {
                            curve.AddKey(0, 0);
                            curve.AddKey(.5f, 1);
                            curve.AddKey(1, 0);
                            break;
                        }
                    case CurveType.zeroOne:
                        {
                            curve.AddKey(0, 0);
                            curve.AddKey(1, 1);
                            break;
                        }
                    case CurveType.oneOne:
                        {
                            curve.AddKey(0, 1);
                            curve.AddKey(.5f, 0);
                            curve.AddKey(1, 1);
                            break;
                        }
                    case CurveType.oneZero:
                        {
                            curve.AddKey(0, 1);
                            curve.AddKey(1, 0);
                            break;
                        }
                }
            }
            else if (curve.length == 1)
            {
                // A single key is moved to 0.5, keeping its value, and becomes the middle of the
                // curve. Example: one key of value 0.7 with zeroOne gives keys (0,0), (0.5,0.7)
                // and (1,1).
                curve.MoveKey(0, new Keyframe(.5f, curve.keys[0].value));
                switch (curveType)
                {
                    case CurveType.zeroZero:
                        {
                            curve.AddKey(0, 0);
                            curve.AddKey(1, 0);
                            break;
                        }
                    case CurveType.zeroOne:
                        {
                            curve.AddKey(0, 0);
                            curve.AddKey(1, 1);
                            break;
                        }
                    case CurveType.oneOne:
                        {
                            curve.AddKey(0, 1);
                            curve.AddKey(1, 1);
                            break;
                        }
                    case CurveType.oneZero:
                        {
                            curve.AddKey(0, 1);
                            curve.AddKey(1, 0);
                            break;
                        }
                }
            }
            else// curve.length > 1
            {
               
                // Keyframe is a struct and the keys array is a copy, so edits to first and last
                // take effect only through the MoveKey calls below.
                Keyframe first = curve.keys[0];
                first.time = 0;

                Keyframe last = curve.keys[curve.length - 1];
                // Only the end keys are moved to times 0 and 1; inner keys keep their times.
                last.time = 1;

                switch (curveType)
                {
                    case CurveType.zeroZero:
                        {
                            first.value = 0;
                            last.value = 0;
                            break;
                        }
                    case CurveType.zeroOne:
                        {
                            first.value = 0;
                            last.value = 1;
                            break;
                        }
                    case CurveType.oneOne:
                        {
                            first.value = 1;
                            last.value = 1;
                            break;
                        }
                    case CurveType.oneZero:
                        {
                            first.value = 1;
                            last.value = 0;
                            break;
                        }
                }
                curve.MoveKey(0, first);
                curve.MoveKey(curve.length - 1, last);
            }    
        }
    }
}
