/*
 * Persists data as JSON text files named name + ".gd" under Application.persistentDataPath, using
 * Unity's JsonUtility. One Save/Load pair handles ScriptableObjects directly. The other wraps a
 * byte array and a settings string in CarSavedData so both travel in one file. Each Load returns
 * false and leaves data unchanged when the file is absent.
 */
using System.IO;
using UnityEngine;

public static class LocalSaveLoad 
{
	public static void Save<T>(T data, string name) where T: ScriptableObject
	{
		File.WriteAllText(Application.persistentDataPath + "/" + name + ".gd", JsonUtility.ToJson(data));
	}	

	public static void Save (ref byte[] data, string name, string carSettings) 
    {
        CarSavedData carData = new CarSavedData {Data = data, Settings = carSettings};

        File.WriteAllText(Application.persistentDataPath + "/" + name + ".gd", JsonUtility.ToJson(carData));
    }

	public static bool Load<T>(ref T data, string name) where T: ScriptableObject
	{
		if (File.Exists(Application.persistentDataPath+"/" + name + ".gd")) 
		{
			string json = File.ReadAllText (Application.persistentDataPath + "/" + name + ".gd");
			// FromJsonOverwrite needs an existing instance, so a null target is created first. A
			// non-null target keeps any fields the JSON omits.
			if (data == null)
				data = ScriptableObject.CreateInstance<T>();
			JsonUtility.FromJsonOverwrite(json, data);
			return true;
		}
		return false;
	}

	public static bool Load (ref byte[] data, string name, out string settings) 
	{
		if (File.Exists(Application.persistentDataPath+"/" + name + ".gd")) 
		{
			string json = File.ReadAllText (Application.persistentDataPath + "/" + name + ".gd");
		    var carSavedData = JsonUtility.FromJson<CarSavedData>(json);        
            data = carSavedData.Data;
            settings = carSavedData.Settings;
			return true;
		}

	    settings = string.Empty;
		return false;
	}

    [System.Serializable]
    private class CarSavedData
    {
        public byte[] Data;
        public string Settings;
    }
}
