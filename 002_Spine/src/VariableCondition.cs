/*
 * Serializable, XML-bound test on a named variable with three nullable bounds; each bound defaults
 * to null, so an unset bound is distinct from zero.
 */
using System;
using UnityEngine;

    [Serializable]
    public class VariableCondition
    {
        [XMLBind("", XMLBindType.single, false)]
        public string variable;
        // only 1 of these should be set!
        [XMLBind("", XMLBindType.single, false)]
        public int? at_least;
        [XMLBind("", XMLBindType.single, false)]
        public int? at_most;
        [XMLBind("", XMLBindType.single, false)]
        public int? precisely;
    }
