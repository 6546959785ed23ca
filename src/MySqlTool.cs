/*
 * Keeps three lists of DataBase objects in step with a MySQL table through a connector component
 * on the same GameObject, mostly from Inspector context menus. Read refills ItemsInDB from the
 * server and puts its rows at the front of ItemsInTable. Insert sends ItemsToAdd and, only on
 * success, removes those items from ItemsInTable. UpdateEntry, RemoveEntry and RevertEntry each
 * act on one row. Every method that talks to the server first calls CheckStatus, and the row type
 * for reading and creating comes from greetingLoggerType.
 */
using UnityEngine;
using TypeReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class MySqlTool : MonoBehaviour {

	#region Unity Events

	// Use this for initialization
	void Start () {
		// Read and SaveAtPath fetch the connector again when it is still null, as when a context
		// menu runs before Start.
		_connector = GetComponent<TorvivioMySQL> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	#endregion

	void OnApplicationQuit()
	{
	}

	#region Functions
	/// <summary>
	/// Checks and initializes the connections.
	/// </summary>
	public void CheckStatus()
	{
		// The initialized flag is static on the connector type, so it is shared by all tool
		// instances, and only the first caller's credentials are used.
		if (!TorvivioMySQL.IsInitialized) {
			TorvivioMySQL.Initialize (_connector.ServerAddress, _connector.DatabaseName, _connector.UserName, _connector.ServerPassword);
		}
	}

	/// <summary>
	/// Inserts the entry into the database.
	/// </summary>
	[ContextMenu("Insert")]
	public void Insert()
	{
		CheckStatus();

		// The lists change only when InsertEntries reports success; on failure ItemsToAdd and
		// ItemsInTable keep their items, so Insert can be run again.
		if(_connector.InsertEntries<DataBase>(ItemsToAdd.ToList(),greetingLoggerType.Type,false))
		{
			for(int i =0;i<ItemsToAdd.Count;i++)
			{
				// List.Remove matches by reference and ignores items that are not in ItemsInTable.
				ItemsInTable.Remove(ItemsToAdd[i]);
			}
			ItemsToAdd.Clear();
		}
	}
	/// <summary>
	/// Reads all entries from the database into ItemsInDB
	/// </summary>
	[ContextMenu("Read")]
	public void Read()
	{
			_connector = _connector != null ? _connector : GetComponent<TorvivioMySQL> ();
		CheckStatus();

		// Remove entries
		ItemsInTable = ItemsInTable
			.RemoveWhere (f => (ItemsInTable.Select (a => a.ID).ToArray ().Intersect (ItemsInDB.Select (x => x.ID))).Contains (f.ID)).ToList ();
		
		// The ID filter above compares ItemsInTable against the previous ItemsInDB, so it has to
		// run before this clear.
		ItemsInDB.Clear ();
		_connector.ReadEntries<DataBase>(ItemsInDB,greetingLoggerType.Type);
		ItemsInTable = ItemsInTable ?? new List<DataBase> ();
		//Insert objects
		for (int j = 0; j < ItemsInDB.Count; j++) {
			// Inserting at index j keeps server order at the front of the table: server rows r0
			// and r1 with table [c] give [r0, r1, c].
			ItemsInTable.Insert (j, TorvivioMySQL.Clone<DataBase> (ItemsInDB [j],greetingLoggerType.Type));
		}
	}
	[ContextMenu("Select Directory")]
	public void ShowDialog()
	{


	}
	[ContextMenu("Save At Directory")]
	public void SaveAtPath()
	{

		// The output name is always interface.php inside ServerPath, and StreamWriter replaces any
		// file already there.
		string classToBuild =  ServerPath + "/interface.php";
		_connector = _connector != null ? _connector : GetComponent<TorvivioMySQL> ();

		Debux.Log("Creating Classfile: " + classToBuild);
		
		using (StreamWriter sw = new StreamWriter(classToBuild))
		{
			sw.WriteLine("<?php");
			sw.WriteLine("if(isset ($_POST['name']) && isset ($_POST['score']) && isset ($_POST['hash']))");
			sw.WriteLine("{		");
			// The format arguments fill placeholders {0} to {2} with the connector's address, user
			// name and password in the generated connect call.
			sw.WriteLine("	$database = mysql_connect('{0}', '{1}', '{2}') or die('Could not connect: ' . mysql_error());", _connector.ServerAddress, _connector.UserName, _connector.ServerPassword);
			sw.WriteLine("	mysql_select_db('openfire_scores') or die('Could not select database');");
			sw.WriteLine("");
			sw.WriteLine("	// Strings must be escaped to prevent SQL injection attack. ");
			sw.WriteLine("	$name = mysql_real_escape_string($_POST['name'], $database); ");
			sw.WriteLine("	$score = mysql_real_escape_string($_POST['score'], $database); ");
			sw.WriteLine("	$hash = $_POST['hash']; ");
			sw.WriteLine("");
			sw.WriteLine("	$secretKey=\"123456789\"; # Change this value to match the value stored in the client javascript below");
			sw.WriteLine("");
			sw.WriteLine("	$real_hash = md5($name . $score . $secretKey); ");
			sw.WriteLine("");
			sw.WriteLine("	if($real_hash == $hash) { ");
			sw.WriteLine("	// Send variables for the MySQL database class. ");
			sw.WriteLine("	$query = \"insert into scores values (NULL, '$name', '$score');\"; ");
			sw.WriteLine("	$result = mysql_query($query) or die('Query failed: ' . mysql_error()); ");
			sw.WriteLine("	} ");
			sw.WriteLine("}");
			sw.WriteLine("?>");
		}
	}
	public void GenerateQuery()
	{


	}
	public void RemoveEntry(DataBase item)
	{
		CheckStatus();
		// A row whose ID is on the server is deleted there only, and the local lists keep it until
		// the next Read. A row known only to the table is removed locally by reference.
		if (ItemsInDB.Select (x => x).Where (a => a.ID.Equals (item.ID)).ToArray ().Length > 0) {
			_connector.DeleteEntries(new List<string>(){item.ID});
		}
		else if (ItemsInTable.Contains (item)) {
			ItemsInTable.Remove (item);
		}
	}

	public void AddRow()
	{
		CheckStatus();
		// The ClassExtends constraint limits greetingLoggerType to DataBase subclasses, so the
		// cast yields the new row.
		ScriptableObject item = ScriptableObject.CreateInstance(greetingLoggerType.Type) as DataBase;
		ItemsInTable.Add(item as DataBase);
	}

	public void UpdateEntry(DataBase dataItem)
	{
		CheckStatus();
		// This sends the same call as Insert with the last flag set to true, ignores the result
		// and leaves the lists unchanged.
		_connector.InsertEntries<DataBase> (new List<DataBase>(){dataItem}, greetingLoggerType.Type,true);

	}

	public void RevertEntry(DataBase dataItem)
	{
		// The server copy is matched by ID, and when no row matches, dataItem is left as it is.
		var ToRevert = ItemsInDB.Select(a=>a).Where(x => x.ID == dataItem.ID).ToList();
		if (ToRevert.Count > 0) {
			TorvivioMySQL.Clone<DataBase> (ToRevert [0], dataItem);
		}
	}
	#endregion
	#region Properties
	/// <summary>
	/// Directory the server interface file is written to
	/// </summary>
	public string ServerPath;

	/// <summary>
	/// What scriptableObject to load
	/// </summary>
	[ClassExtends(typeof(DataBase))]
	public ClassTypeReference greetingLoggerType;
	
	/// <summary>
	/// The connector to the server;
	/// </summary>
	public TorvivioMySQL _connector;
	
	/// <summary>
	/// The items to add.
	/// </summary>
	public List<DataBase> ItemsToAdd;
	
	/// <summary>
	/// The items in table.
	/// </summary>
	public List<DataBase> ItemsInTable;
	
	/// <summary>
	/// The items already in database.
	/// </summary>
	[HideInInspector]
	public List <DataBase> ItemsInDB;
	#endregion

}
public class MySqlToolBase : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
