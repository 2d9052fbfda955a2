// Stand-in for Fabric Answers, an analytics service: custom events go to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
        {
            string attributes = customAttributes == null ? "" : " {" + string.Join(", ", customAttributes.Select(p => p.Key + ": " + p.Value)) + "}";
            Debug.Log("Answers: " + eventName + attributes);
        }
    }
}
