/*
 * Typed accessors over a PreffsController's storage. The Int, Float, String and Bool wrappers
 * prepend the owner's fullKeyPrefix to each key and forward to get and set delegates, which the
 * controller must assign before first use. The array accessors build on the string one: StringTab
 * packs entries into a single ';'-terminated string. FloatTab and IntTab convert numbers with
 * invariant culture, store them through StringTab under the key plus "_farray" or "_iarray", and
 * parse them back.
 */
using System;

public partial class PreffsController
{
    #region Delegates and Others

    public delegate void SerializeAction(byte[] result);
        
    #endregion

    #region Structure part

    #region Preffs Int
    public class PreffInt
    {
        PreffsController owner;

        /// <summary>
        /// Both delegates are assigned by the PreffsController constructor. Calling Set or Get
        /// before that throws NullReferenceException.
        /// </summary>
        private Action<string,int> setDelegate;
        private Func<string,int,int> getDelegate;

        public PreffInt(PreffsController parentController){
            owner = parentController;
        }

        public void Set(string key, int value){
            // The prefix is read on every call, so enqueuing a prefix or changing the preset ID
            // changes which entry is hit. For example, preset 0 with no prefixes stores "Coins"
            // under "0_Coins".
            setDelegate(owner.fullKeyPrefix+key, value);
        }

        public int Get(string key, int defaultValue = 0){
            // The default only applies to a missing key. The controller's delegate also stores it,
            // so a later Get returns it even when called with another default.
            return getDelegate(owner.fullKeyPrefix+key, defaultValue);
        }

        /// <summary>
        /// The setter is write-only, so the delegate cannot be read back from outside.
        /// </summary>
        public Action<string, int> SetDelegate {
            set { setDelegate = value; }
        }

        public Func<string, int, int> GetDelegate {
            set { getDelegate = value; }
        }
    }
    #endregion

    #region Preffs Float
    public class PreffFloat
    {
        PreffsController owner;

        private Action<string,float> setDelegate;
        private Func<string,float,float> getDelegate;

        public PreffFloat(PreffsController parentController){
            owner = parentController;
        }

        public void Set(string key, float value){
            setDelegate(owner.fullKeyPrefix+key, value);
        }

        public float Get(string key, float defaultValue = 0){
            return getDelegate(owner.fullKeyPrefix+key, defaultValue);
        }
        
        public Action<string, float> SetDelegate {
                set { setDelegate = value; }
            }

        public Func<string, float,float> GetDelegate {
                set { getDelegate = value; }
            }
    }
    #endregion

    #region Preffs String
    public class PreffFString
    {
        PreffsController owner;

        private Action<string,string> setDelegate;
        private Func<string,string,string> getDelegate;

        public PreffFString(PreffsController parentController){
            owner = parentController;
        }

        public void Set(string key, string value){
            setDelegate(owner.fullKeyPrefix+key, value);
        }

        public string Get(string key, string defaultValue = ""){
            return getDelegate(owner.fullKeyPrefix+key, defaultValue);
        }
        
        public Action<string, string> SetDelegate {
                set { setDelegate = value; }
            }

        public Func<string, string, string> GetDelegate {
                set { getDelegate = value; }
            }
    }

    #endregion

    #region Preffs Bool
    public class PreffBool
    {
        PreffsController owner;

        private Action<string,bool> setDelegate;
        private Func<string,bool,bool> getDelegate;

        public PreffBool(PreffsController parentController){
            owner = parentController;
        }

        public void Set(string key, bool value){
            setDelegate(owner.fullKeyPrefix+key, value);
        }

        public bool Get(string key, bool defaultValue = false){
            return getDelegate(owner.fullKeyPrefix+key, defaultValue);
        }
        
        public Action<string, bool> SetDelegate {
                set { setDelegate = value; }
            }

        public Func<string, bool, bool> GetDelegate {
                set { getDelegate = value; }
            }
    }

    #endregion

    #region Preffs StringArray
    public class PreffStringTab
    {
        PreffsController owner;
        /// <summary>
        /// ';' ends each element, so elements must not contain it.
        /// </summary>
        private char[] separators = new char[1]	{';'};

        public PreffStringTab(PreffsController parentController){
            owner = parentController;
        }

        public string[] Get(string key){
            // Going through String adds the owner's prefix exactly once. A missing key is stored
            // as an empty string and yields an empty array.
            var res = owner.String.Get(key, string.Empty);
            // RemoveEmptyEntries drops the trailing empty piece, so "a;b;" gives {"a","b"}.
            return res.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Set(string key, string[] value){
            string res = string.Empty;

            foreach(var i in value){
                // Empty elements are skipped, so {"a","","b"} is stored as "a;b;" and reads back
                // with two elements. A null array throws.
                if(i != string.Empty)
                    res += i+separators[0];
            }

            owner.String.Set(key, res);
        }
    }

    #endregion

    #region Preffs FloatTab
    public class PreffFloatTab
    {
        PreffsController owner;

        public PreffFloatTab(PreffsController parentController){
            owner = parentController;
        }

        public float[] Get(string key, float[] defaultValue){

            // The key gets "_farray" here and the owner prefix inside String. For example, "Speed"
            // under preset 0 becomes "0_Speed_farray".
            string[] vals = owner.StringTab.Get(key+"_farray");

            // Stored data is used only when its length equals defaultValue's. Otherwise a copy of
            // defaultValue is returned, never the array the caller passed in.
            if(vals.Length != defaultValue.Length){
                float[] res = new float[defaultValue.Length];
                for(int i = 0; i < defaultValue.Length; i ++){
                    res[i] = defaultValue[i];
                }

                Set(key, res);

                return res;
            }else{
                float[] res = new float[vals.Length];
                for(int i = 0; i < vals.Length; i ++){
                    // Parsing uses invariant culture to match Set, so "1.5" reads the same under
                    // any locale.
                    res[i] = float.Parse (vals[i], System.Globalization.CultureInfo.InvariantCulture);
                }
                
                return res;
            }

        }

        public void Set(string key, float[] value){
            string[] vals = new string[value.Length];
            for(int i = 0; i < value.Length; i ++){
                vals[i] = value[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            owner.StringTab.Set(key+"_farray", vals);
        }
    }
    #endregion
        
    #region Preffs IntTab
    public class PreffIntTab
    {
        PreffsController owner;
        
        public PreffIntTab(PreffsController parentController){
            owner = parentController;
        }
        
        public int[] Get(string key, int[] defaultValue){
            
            var vals = owner.StringTab.Get(key+"_iarray");

            // Unlike FloatTab, the default is used only when nothing is stored, and stored data of
            // any length wins. For example, default {1,2,3} with "4;5;" stored returns {4,5}.
            if(vals.Length == 0){
                int[] res = new int[defaultValue.Length];
                for(int i = 0; i < defaultValue.Length; i ++){
                    res[i] = defaultValue[i];
                }

                return res;
            }else{
                int[] res = new int[vals.Length];
                for(int i = 0; i < vals.Length; i ++){
                    // InvariantInfo here and the invariant culture in Set read and write the same
                    // digits.
                    res[i] = int.Parse (vals[i], System.Globalization.NumberFormatInfo.InvariantInfo);
                }

                return res;
            }
            
        }
        
        public void Set(string key, int[] value){
            string[] vals = new string[value.Length];
            for(int i = 0; i < value.Length; i ++){
                vals[i] = value[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            owner.StringTab.Set(key+"_iarray", vals);
        }
    }
    #endregion
    #endregion
}
