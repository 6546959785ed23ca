/*
 * Holds one TimeEvaluation inside a ScriptableObject, so it can be stored as a project asset.
 */
using UnityEngine;

namespace LannoRen.AiTweens
{
    public class TimeEvaluationAsset : ScriptableObject
    {
        public TimeEvaluation onNormal;
    }
}
