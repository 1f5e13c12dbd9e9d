/*
 * Serializable requirement: a RequireType, an optional requirement ID, and an int value qualified
 * by a LimitType, which is EXACTLY unless set.
 */
using System;
using UnityEngine;

    [Serializable]
    public class Condition
    {
        public enum RequireType { NONE, WEAPON, WEAPON_LEVEL, SHOP_ITEM }
        public enum LimitType { MIN, EXACTLY, MAX}

		public RequireType required;
		public string requirementID = string.Empty;
        public LimitType limitType = LimitType.EXACTLY;
		public int value;
    }
