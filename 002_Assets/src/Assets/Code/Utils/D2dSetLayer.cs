/*
 * After the attached destructible splits, copies each resulting piece's layer onto its first
 * child, if it has one; the listener is attached only while this component is enabled.
 */
using System.Collections.Generic;
using Destructible2D;
using UnityEngine;

namespace Assets.Code.Utils
{
    [RequireComponent(typeof(D2dDestructible))]
    public class D2dSetLayer : MonoBehaviour
    {
        void OnEnable()  => GetComponent<D2dDestructible>().OnEndSplit.AddListener(endSplit);
        void OnDisable() => GetComponent<D2dDestructible>().OnEndSplit.RemoveListener(endSplit);

        void endSplit(List<D2dDestructible> objects)
        {
            foreach (var o in objects)
            {
                if (o.transform.childCount > 0)
                    o.transform.GetChild(0).gameObject.layer = o.gameObject.layer;
            }
        }
    }
}
