// The rows of the lobby's leaderboard tables: a row prefab with a cell per column (rank, avatar, name, laps,
// time, engine, score, stars) and a count of rows per table, as the table's prefab data holds them.
using LannoRen.Functionality;
using LannoRen.Functionality.LeaderboardLayout;
using LannoRen.Layout;
using UnityEngine;
using UnityEngine.UI;
using static DriftHost.MenuKit;

namespace DriftHost
{
	public static class LeaderboardRows
	{
		const int RowsShown = 6;

		public static void Fill(Transform menu)
		{
			// The console state the tables' reload after a player leaves asks for (XboxConsoleUtils is a scene object).
			SceneKit.Create<XboxConsoleUtils>("Console Utils", menu);
			foreach (LeaderboardsPanel panel in menu.GetComponentsInChildren<LeaderboardsPanel>(true))
			{
				panel.table.count = RowsShown;
				panel.table.useMeRow = true;
				panel.table.rowPrefab = Row(panel.name);
				// The up and down steps the table's scene data binds to its row scrolling.
				Binding(UiButton("PreviousRow", panel.transform), panel, panel, "PreviousPage");
				Binding(UiButton("NextRow", panel.transform), panel, panel, "NextPage");
			}
		}

		static Row Row(string table)
		{
			GameObject prefab = EngineHost.CreatePrefab(table + "Row");
			prefab.AddComponent<RectTransform>();
			var row = prefab.AddComponent<Row>();
			Transform t = prefab.transform;
			var cells = row.layoutElements = new LayoutElements();
			cells.position = Cell(UiText("Rank", t));
			cells.avatar = Cell(UiWidget<Image>("Avatar", t));
			cells.playerName = Cell(UiText("Name", t));
			cells.laps = Cell(UiText("Laps", t));
			cells.time = Cell(Number("Time", t));
			cells.engine = Cell(Number("Engine", t));
			cells.score = Cell(UiText("Score", t));
			cells.starBar = Cell(UiWidget<StarBar>("Stars", t));
			cells.notApplicable = Cell(UiText("NotApplicable", t, "-"));
			cells.loading = Cell(UiText("Loading", t, "..."));
			return row;
		}

		static FloatMonospaceText Number(string name, Transform parent)
		{
			var number = UiWidget<FloatMonospaceText>(name, parent);
			SceneKit.Set(number, "m_separator", '.');
			return number;
		}

		static LayoutElement Cell(Component cell)
		{
			return cell.gameObject.AddComponent<LayoutElement>();
		}
	}
}
