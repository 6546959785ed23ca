/*
 * Logs Awake, OnEnable and Start as each runs, in the editor as well as in play mode, to show
 * lifecycle order.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class MessagingTest : UIBehaviour
{

    protected override void Awake()
    {
        base.Awake();
        Debux.Log("AWAKED");
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        Debux.Log("ON ENABLE");
    }
    protected override void Start()
    {
        base.Start();
        Debux.Log("START");
    }
}
