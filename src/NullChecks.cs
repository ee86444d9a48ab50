namespace meldefen {
    /// <summary>
    /// Null checks that honour Unity's null: a destroyed UnityEngine.Object counts as null, also
    /// when it is held through an interface or as a plain object.
    /// </summary>
    public static class NullChecks {
        public static bool isNull(this object obj) {
            return obj is UnityEngine.Object u ? u == null : obj == null;
        }

        public static bool IsNull(this object obj) {
            return isNull(obj);
        }

        public static bool isNotNull(this object obj) {
            return !isNull(obj);
        }

        public static bool IsNotNull(this object obj) {
            return !isNull(obj);
        }
    }
}
