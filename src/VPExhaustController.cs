using System.Collections.Generic;
using Customization.Car;
using UnityEngine;

/// <summary>
/// Reparents exhaust bindings under their pivots and forwards engine sound intensity to every
/// Exhaust.
/// </summary>
public class VPExhaustController : MonoBehaviour
{
    public List<Transform> pivots;
    public List<Vector3> initialPosition;
    
    [System.NonSerialized]
    public List<Exhaust> exhausts = new List<Exhaust>();

   
    private EngineSound engineSound;
    private bool reparented;
    private void OnEnable()
    {
        if (GetComponent<CarTransforms>() != null)
        {
            pivots = GetComponent<CarTransforms>().exhaustParticleSpawners;
        }
        
        // The list is replaced on enable, so Exhausts registered in Awake before this are dropped.
        exhausts = new List<Exhaust>();
        if (!reparented && pivots.Count > 0)
        {
            reparented = true;
            initialPosition = new List<Vector3>();
            foreach (var pivot in pivots)
            {
                // Swaps each pivot with its parent so the former parent now hangs under the pivot;
                // this is done only on the first enable.
                var bind = pivot.transform.parent;
                pivot.transform.parent = bind.parent;
                bind.parent = pivot;
                initialPosition.Add(pivot.transform.localPosition);
            }
        }

        engineSound = GetComponentInChildren<EngineSound>();
        // Throws if no EngineSound is among the children; OnDisable removes the subscription.
        engineSound.played += Emit;
    }

    private void OnDisable()
    {
        if (engineSound != null)
        {
            engineSound.played -= Emit;
        }
    }

    void Emit(float intensity)
    {
        foreach (var exh in exhausts)
        {
            exh.Emit(intensity);
        }
    }

    float time = 0;
    private void Update()
    {
    }
}
