/*
 * Decides whether something is blocked by reading a member of a component through reflection and
 * comparing it with a configured value. Init finds the member by name and records its type; the
 * blocked property runs Init once on first use and returns true when the configured comparison
 * does not hold.
 */
namespace LannoRen.AiTweens {
    using UnityEngine;
    using System;
    using System.Reflection;
    using LannoRen.AiEffects;

    [System.Serializable]
    public class Blocker {

        public Blocker() {

        }

        #region Fields

        /// <summary>
        /// Component whose member is read; while it is null, blocked is false.
        /// </summary>
        public Component target;
        /// <summary>
        /// Name of the instance property or field to read, public or not.
        /// </summary>
        public string memberName = string.Empty;

        public CompareOption compareOption;
        public bool compValue_bool = true;
        public int compValue_int;
        public float compValue_float;
        public string compValue_string = "bgc";

        /// <summary>
        /// Member type found by Init; it picks which comparison value and which options apply.
        /// </summary>
        [NonSerialized]
        public Type type;

        #endregion

        #region Private Fields

        MemberTypes memberType;

        PropertyInfo propertyInfo;
        FieldInfo fieldInfo;

        /// <summary>
        /// Set by Init and never cleared, so after changing target or memberName Init must be
        /// called again.
        /// </summary>
        bool inicialized;

        BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        #endregion

        #region Properties

        /// <summary>
        /// True when target is null or when no property or field was found; before Init runs, both
        /// lookups are still empty, so it reads as empty.
        /// </summary>
        public bool isEmpty {
            get {
                return propertyInfo == null && fieldInfo == null || target == null;
            }
        }

        /// <summary>
        /// Reads through the property when one was found, else the field; the unboxing cast needs
        /// the member to be exactly float. Returns zero when neither exists.
        /// </summary>
        public float value_float {
            get {
                if (propertyInfo != null)
                    return (float)propertyInfo.GetValue(target, null);
                else if (fieldInfo != null)
                    return (float)fieldInfo.GetValue(target);
                return 0f;
            }
        }

        public int value_int {
            get {
                if (propertyInfo != null)
                    return (int)propertyInfo.GetValue(target, null);
                else if (fieldInfo != null)
                    return (int)fieldInfo.GetValue(target);
                return 0;
            }
        }

        public bool value_bool {
            get {
                if (propertyInfo != null)
                    return (bool)propertyInfo.GetValue(target, null);
                else if (fieldInfo != null)
                    return (bool)fieldInfo.GetValue(target);
                return false;
            }
        }

        public string value_string {
            get {
                if (propertyInfo != null)
                    return (string)propertyInfo.GetValue(target, null);
                else if (fieldInfo != null)
                    return (string)fieldInfo.GetValue(target);
                return string.Empty;
            }
        }

        /// <summary>
        /// Blocked means the condition fails: EQUAL blocks on a differing value, NOTEQUAL on an
        /// equal one, LESS when the value is greater or equal, GREATER when it is less or equal.
        /// Example: an int member at 5 with LESS and 3 is blocked, since 5 &gt;= 3. Bool and string
        /// accept only EQUAL and NOTEQUAL; any other option, or a member of another type, ends in
        /// false.
        /// </summary>
        public bool blocked {
            get {
                if (target == null)
                    return false;

                if (!inicialized)
                    Init();

                if (propertyInfo != null || fieldInfo != null) {
                    if (type == typeof(bool)) {
                        switch (compareOption) {
                            case CompareOption.EQUAL:
                            return value_bool != compValue_bool;
                            case CompareOption.NOTEQUAL:
                            return value_bool == compValue_bool;
                        }
                    } else if (type == typeof(int)) {
                        switch (compareOption) {
                            case CompareOption.EQUAL:
                            return value_int != compValue_int;
                            case CompareOption.NOTEQUAL:
                            return value_int == compValue_int;
                            case CompareOption.LESS:
                            return value_int >= compValue_int;
                            case CompareOption.GREATER:
                            return value_int <= compValue_int;
                        }
                    } else if (type == typeof(float)) {
                        switch (compareOption) {
                            case CompareOption.EQUAL:
                            return value_float != compValue_float;
                            case CompareOption.NOTEQUAL:
                            return value_float == compValue_float;
                            case CompareOption.LESS:
                            return value_float >= compValue_float;
                            case CompareOption.GREATER:
                            return value_float <= compValue_float;
                        }
                    } else if (type == typeof(string)) {
                        switch (compareOption) {
                            case CompareOption.EQUAL:
                            return value_string != compValue_string;
                            case CompareOption.NOTEQUAL:
                            return value_string == compValue_string;
                        }
                    }
                }

                return false;
            }
        }

        #endregion

        /// <summary>
        /// Looks up a property and a field by memberName; a found property sets the type and is
        /// read first.
        /// </summary>
        public void Init() {
            propertyInfo = null;
            fieldInfo = null;

            if (target != null) {
                propertyInfo = target.GetType().GetProperty(memberName, bf);
                fieldInfo = target.GetType().GetField(memberName, bf);

                if (propertyInfo != null) {
                    type = propertyInfo.PropertyType;
                } else if (fieldInfo != null) {
                    type = fieldInfo.FieldType;
                }
            }

            // Set even when nothing was found, so blocked does not retry a failed lookup.
            inicialized = true;
        }
    }
}
