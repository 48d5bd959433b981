/*
 * Defines small data types for the lightning code: a Unity event that carries a transform state, a
 * bolt segment given by its start and end points, and three quality caps.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace DigitalRuby.ThunderAndLightning
{
    /// <summary>
    /// A concrete subclass of the generic UnityEvent, so Unity can serialize it and show it in the
    /// Inspector.
    /// </summary>
    [Serializable]
    public class LightningCustomTransformDelegate : UnityEvent<LightningCustomTransformStateInfo> { }

    public struct LightningBoltSegment
    {
        public Vector3 Start;
        public Vector3 End;

        public override string ToString()
        {
            return Start.ToString() + ", " + End.ToString();
        }
    }

    public class LightningQualityMaximum
    {
        public int MaximumGenerations { get; set; }
        public float MaximumLightPercent { get; set; }
        public float MaximumShadowPercent { get; set; }
    }
}
