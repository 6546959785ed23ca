/*
 * In-memory settings store with one dictionary per value type, keyed by full prefixed keys. The
 * constructor wires each typed accessor's get and set delegates to its dictionary. Gets insert the
 * default for a missing key, so defaults that are read become stored data. A queue of prefixes
 * plus presetID forms fullKeyPrefix, which the accessors prepend to every key. The whole store can
 * be written as bytes or as '|'-separated text and read back; both formats hold four counts
 * followed by int, float, bool and string entries in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.Globalization;

public partial class PreffsController
{
    /// <summary>
    /// Leads every full key: 3 with no prefixes gives keys starting "3_".
    /// </summary>
    public int presetID;

    #region Delegates and their fields

    /// <summary>
    /// Concatenation of the queued prefixes, each with a leading '_'.
    /// </summary>
    private string keyPrefix = string.Empty;
    private Queue<string> _keyPrefixes = new Queue<string>();

    private Dictionary<string,string>	_stringData = new Dictionary<string, string>();
    private Dictionary<string,float>	_floatData	= new Dictionary<string, float>();
    private Dictionary<string,int>		_intData	= new Dictionary<string, int>();
    /// <summary>
    /// Bools are kept as 1 or 0 under the key plus "_bool", so they never collide with an int that
    /// has the same key.
    /// </summary>
    private Dictionary<string,int>		_boolData	= new Dictionary<string, int>();

    #endregion

    #region Structure

    public PreffInt	 Int;
    public PreffFloat Float;
    public PreffFString  String;
    public PreffBool  Bool;
    public PreffStringTab StringTab;
    public PreffFloatTab FloatTab;
    public PreffIntTab IntTab;

    #endregion

    private UnitySerializer _serializer;

    /// <summary>
    /// Private constructor: instances come only from GetNewPreffsController.
    /// </summary>
    private PreffsController(){
        Int = new PreffInt(this);
        Float = new PreffFloat(this);
        String = new PreffFString(this);
        Bool = new PreffBool(this);
        StringTab = new PreffStringTab(this);
        FloatTab = new PreffFloatTab(this);
        IntTab = new PreffIntTab(this);

		Int.SetDelegate = (x,y) => {
			if (_intData.ContainsKey(x)) _intData[x] = y;
			else _intData.Add(x, y);
		};
		// A miss stores the default before returning it. Defaults read once therefore become data
		// that Serialize writes and later Gets return.
		Int.GetDelegate = (x,y) => {
			if (_intData.ContainsKey (x)) return _intData [x];
			_intData.Add (x, y);
			return _intData [x];
		};

		Float.SetDelegate = (x,y) => {
			if (_floatData.ContainsKey(x)) _floatData[x] = y;
			else _floatData.Add(x, y);
		};
		Float.GetDelegate = (x,y) => {
			if (_floatData.ContainsKey (x)) return _floatData [x];
			_floatData.Add (x, y);
			return _floatData [x];
		};

		String.SetDelegate = (x,y) => {
			if (_stringData.ContainsKey(x)) _stringData[x] = y;
			else _stringData.Add(x, y);
		};
		String.GetDelegate = (x,y) => {
			if (_stringData.ContainsKey (x)) return _stringData [x];
			_stringData.Add (x, y);
			return _stringData [x];
		};

		Bool.SetDelegate = (x,y) => {
			// true is stored as 1 and false as 0.
			if (_boolData.ContainsKey(x+"_bool")) _boolData[x+"_bool"] = y ? 1 : 0;
			else _boolData.Add(x+"_bool", y ? 1 : 0);
		};
		Bool.GetDelegate = (x,y) => {
			// Any stored value other than 1 reads as false.
			if (_boolData.ContainsKey (x+"_bool")) return _boolData[x+"_bool"] == 1;
			_boolData.Add (x+"_bool", y ? 1 : 0);
			return _boolData[x+"_bool"] == 1;
		};
    }

	public void EnqueueNewPrefix(string prefix)
	{
		// The leading '_' keeps prefixes apart: presetID 2 with "car" enqueued gives fullKeyPrefix
		// "2_car_".
		prefix = "_"+prefix;
		_keyPrefixes.Enqueue(prefix);
		keyPrefix += prefix;
    }

	public void DequeuePrefix()
	{
		// The queue returns the earliest enqueued prefix, and that many characters are cut from
		// the end of keyPrefix. With one prefix "_car" active, this empties keyPrefix again. An
		// empty queue throws InvalidOperationException.
		string s = _keyPrefixes.Dequeue();
		keyPrefix = keyPrefix.Remove(keyPrefix.Length - s.Length, s.Length);
	}

	public string fullKeyPrefix
	{
		// Read on every accessor call, so prefix and preset changes take effect immediately.
		get { return presetID + keyPrefix+"_"; }
	}

    #region Serialization and Deserialization

    public byte[] Serialize()
    {
        // ToArray below still works after the writer has disposed the stream.
        MemoryStream	ms	= new MemoryStream();
        using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8))
        {
            // Counts come first so Deserialize can size and bound each section. The section order
            // here must match the order Deserialize reads.
            bw.Write(_intData.Count);
            bw.Write(_floatData.Count);
            bw.Write(_boolData.Count);
            bw.Write(_stringData.Count);

            foreach (var v in _intData)
            {
                bw.Write(v.Key);
                bw.Write(v.Value);
            }
            foreach (var v in _floatData)
            {
                bw.Write(v.Key);
                // Floats are written as invariant text rather than raw bytes, and Deserialize
                // parses them with the same culture.
                bw.Write(v.Value.ToString(CultureInfo.InvariantCulture));
            }
            foreach (var v in _boolData)
            {
                bw.Write(v.Key);
                bw.Write(v.Value);
            }
            foreach (var v in _stringData)
            {
                bw.Write(v.Key);
                bw.Write(v.Value);
            }

            bw.Flush();
        }
        return ms.ToArray();
    }

	public string SerializeToString()
	{
		StringBuilder	sb	= new StringBuilder();

		var clt = CultureInfo.InvariantCulture;

		// The text layout is four counts, then "key:value" entries, with every field ending in
		// '|'. For example, one int "0_Coins"=5 gives "1|0|0|0|0_Coins:5|".
		sb.Append(_intData.Count+"|");
		sb.Append(_floatData.Count+"|");
		sb.Append(_boolData.Count+"|");
		sb.Append(_stringData.Count+"|");

		foreach (var v in _intData)
		{
			sb.Append(v.Key+":");
			sb.Append(v.Value+"|");
		}
		foreach (var v in _floatData)
		{
			sb.Append(v.Key.ToString(clt)+":");
			sb.Append(v.Value.ToString(clt)+"|");
		}
		foreach (var v in _boolData)
		{
			sb.Append(v.Key+":");
			sb.Append(v.Value+"|");
		}
		// Keys and values must not contain '|' or ':', because they are written unescaped and the
		// reader splits on both.
		foreach (var v in _stringData)
		{
			sb.Append(v.Key+":");
			sb.Append(v.Value+"|");
		}

		return sb.ToString();
	}

    /// <summary>
    /// Empties all four dictionaries; the prefix queue and presetID stay as they are.
    /// </summary>
    internal void Clear()
    {
        _stringData.Clear();
        _floatData.Clear();
        _intData.Clear();
        _boolData.Clear();
    }

    public void Deserialize(byte[] dataStream)
    {
        MemoryStream	ms	= new MemoryStream(dataStream);
        using (BinaryReader br = new BinaryReader(ms, Encoding.UTF8))
        {
			// Reads in exactly the order Serialize wrote. Data in another layout misaligns every
			// later read.
			var intCount	= br.ReadInt32();
			var floatCount	= br.ReadInt32();
			var boolCount	= br.ReadInt32();
			var stringCount	= br.ReadInt32();
			
			// Each section is built in a new dictionary and swapped in whole. A duplicate key
			// makes Add throw, and by then the earlier sections have already replaced the old
			// data.
			var newInts = new Dictionary<string, int>(intCount);
			for (int i = 0; i < intCount; i++)
			{
				var str = br.ReadString();
				var val = br.ReadInt32();
				newInts.Add(str, val);
			}
			_intData = newInts;
			
			var newFloats = new Dictionary<string, float>(floatCount);
			for (int i = 0; i < floatCount; i++)
			{
				var str = br.ReadString();
				var val = br.ReadString();
				newFloats.Add(str, float.Parse(val, CultureInfo.InvariantCulture));
			}
			_floatData = newFloats;
			
			var newBools = new Dictionary<string, int>(boolCount);
			for (int i = 0; i < boolCount; i++)
			{
				var str = br.ReadString();
				var val = br.ReadInt32();
				newBools.Add(str, val);
			}
			_boolData = newBools;
			
			var newStrings = new Dictionary<string, string>(stringCount);
			for (int i = 0; i < stringCount; i++)
			{
				var str = br.ReadString();
				var val = br.ReadString();
				newStrings.Add(str, val);
			}
			_stringData = newStrings;
        }
    }
	
	public void Deserialize(string dataStream)
	{
		// The trailing '|' leaves an empty last element. The loops never reach it because they
		// stop after the counted entries.
		var arr = dataStream.Split(new char[]{'|'});
		
		var clt = CultureInfo.InvariantCulture;
		
		int c = 0;
		
		// Input with fewer than four fields, such as an empty string, leaves the store unchanged.
		if(arr.Length > 3){
			
			var intCount	= int.Parse(arr[0]);
			var floatCount	= int.Parse(arr[1]);
			var boolCount	= int.Parse(arr[2]);
			var stringCount	= int.Parse(arr[3]);
			
			c = 4;
			
			var newInts = new Dictionary<string, int>(intCount);
			for (int i = c; i < c+intCount; i++)
			{
				// Only the first two pieces are used, so a value "a:b" is read back as "a".
				var dat = arr[i].Split(new char[]{':'});
				var str = dat[0];
				var val = int.Parse(dat[1]);
				
				newInts.Add(str, val);
			}
			_intData = newInts;
			c = c+intCount;
			
			var newFloats = new Dictionary<string, float>(floatCount);
			for (int i = c; i < c+floatCount; i++)
			{
				var dat = arr[i].Split(new char[]{':'});
				var str = dat[0];
				var val = float.Parse(dat[1], clt);
				
				newFloats.Add(str, val);
			}
			_floatData = newFloats;
			c = c+floatCount;
			
			var newBools = new Dictionary<string, int>(boolCount);
			for (int i = c; i < c+boolCount; i++)
			{
				var dat = arr[i].Split(new char[]{':'});
				var str = dat[0];
				var val = int.Parse(dat[1]);
				
				newBools.Add(str, val);
			}
			_boolData = newBools;
			c = c+boolCount;
			
			var newStrings = new Dictionary<string, string>(stringCount);
			for (int i = c; i < c+stringCount; i++)
			{
				var dat = arr[i].Split(new char[]{':'});
				var str = dat[0];
				var val = dat[1];
				
				newStrings.Add(str, val);
			}
			_stringData = newStrings;
			c = c+stringCount;
		}
	}

    #endregion

    /// <summary>
    /// Each call builds an independent, empty controller with all accessors wired.
    /// </summary>
    public static PreffsController GetNewPreffsController()
    {
        return new PreffsController();
    }
}
