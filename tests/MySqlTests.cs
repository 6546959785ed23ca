// MySqlTool with TorvivioMySQL on the MariaDB server that .ci/run starts; MYSQLTOOL_TEST holds
// "server:port database user password".
using System;
using System.IO;
using Gameplay;
using MySqlConnector;
using TypeReferences;
using UnityEngine;
using Xunit;

namespace DriftTests
{
	public class MySqlTests : EngineTest
	{
		[Fact]
		public void MySqlToolInsertsReadsUpdatesRevertsAndDeletesTheRowsOfItsType()
		{
			string[] server = (Environment.GetEnvironmentVariable("MYSQLTOOL_TEST") ?? "").Split(' ');
			Assert.True(server.Length == 4, "MYSQLTOOL_TEST is not set: .ci/run starts MariaDB and sets it");
			var go = new GameObject("database");
			var connector = go.AddComponent<TorvivioMySQL>();
			connector.ServerAddress = server[0];
			connector.DatabaseName = server[1];
			connector.UserName = server[2];
			connector.ServerPassword = server[3];
			string[] host = server[0].Split(':');
			using (var connection = new MySqlConnection("Server=" + host[0] + ";Port=" + host[1] + ";Database=" + server[1] + ";User ID=" + server[2] + ";Password=" + server[3]))
			{
				connection.Open();
				new MySqlCommand("DROP TABLE IF EXISTS `data`", connection).ExecuteNonQuery();
			}
			var tool = go.AddComponent<MySqlTool>();
			tool._connector = connector;
			tool.greetingLoggerType = new ClassTypeReference { Type = typeof(data) };
			tool.ServerPath = Application.persistentDataPath;
			// A wrong password fails; corrected in the inspector, the next call uses it.
			connector.ServerPassword = "wrong";
			ToolsTests.ContextMenu(tool, "Read");
			connector.ServerPassword = server[3];
			var ghost = ToolsTests.Ghost();
			ghost.DataObject.Data.Add(new GhostData.DataElement { CorePosition = new Vector3(1f, 2f, 3f), CoreRotation = Quaternion.identity });
			tool.AddRow();
			var row = (data)tool.ItemsInTable[0];
			row.UserName = "O'Brien; DROP TABLE data";
			row.Score = 1200;
			ghost.DataObject.Serialize(bytes => row.RideData = bytes);
			tool.ItemsToAdd.Add(row);
			ToolsTests.ContextMenu(tool, "Insert");
			Assert.Empty(tool.ItemsToAdd);
			Assert.Empty(tool.ItemsInTable);
			ToolsTests.ContextMenu(tool, "Read");
			var read = (data)Assert.Single(tool.ItemsInTable);
			Assert.Equal(row.ID, read.ID);
			Assert.Equal("O'Brien; DROP TABLE data", read.UserName);
			ghost._dataSource = tool;
			ghost.DataObject.Data.Clear();
			ghost.LoadData(0);
			Assert.Equal(new Vector3(1f, 2f, 3f), Assert.Single(ghost.DataObject.Data).CorePosition);

			read.Score = 1500;
			tool.UpdateEntry(read);
			ToolsTests.ContextMenu(tool, "Read");
			read = (data)Assert.Single(tool.ItemsInTable);
			Assert.Equal(1500, read.Score);
			read.Score = 1;
			tool.RevertEntry(read);
			Assert.Equal(1500, read.Score);
			tool.RemoveEntry(read);
			ToolsTests.ContextMenu(tool, "Read");
			Assert.Empty(tool.ItemsInTable);

			ToolsTests.ContextMenu(tool, "Save At Directory");
			Assert.Contains("insert into scores", File.ReadAllText(Path.Combine(tool.ServerPath, "interface.php")));
		}
	}
}
