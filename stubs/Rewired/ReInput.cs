// Stand-in for Rewired's ReInput: the players 0..3, the connected joysticks and their connect/disconnect events,
// the joystick layouts of the input manager's data, and the global configuration.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Rewired
{
	public static class ReInput
	{
		internal static Mouse mouse = new Mouse();
		static InputManager_Base manager;

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		public static bool isReady
		{
			get { return true; }
		}

		public static PlayerHelper players { get; private set; }
		public static ControllerHelper controllers { get; private set; }
		public static MappingHelper mapping { get; private set; }
		public static ConfigHelper configuration { get; private set; }

		static ReInput()
		{
			Reset();
		}

		// The input manager of the scene, if any (found once, again after it is destroyed).
		internal static InputManager_Base Manager
		{
			get
			{
				if (manager == null)
				{
					manager = UnityEngine.Object.FindObjectOfType<InputManager_Base>();
				}
				return manager;
			}
		}

		// Rewired reads no input while the scene's input manager is disabled.
		internal static bool inputBlocked
		{
			get
			{
				InputManager_Base current = Manager;
				return current != null && !current.enabled;
			}
		}

		internal static void Reset()
		{
			mouse = new Mouse();
			manager = null;
			ControllerConnectedEvent = null;
			ControllerDisconnectedEvent = null;
			players = new PlayerHelper();
			controllers = new ControllerHelper();
			mapping = new MappingHelper();
			configuration = new ConfigHelper();
		}

		internal static void RaiseConnected(Joystick joystick)
		{
			Action<ControllerStatusChangedEventArgs> handler = ControllerConnectedEvent;
			if (handler != null)
			{
				Raise(handler, joystick);
			}
		}

		// A handler's exception is logged, as Unity logs what escapes Rewired's update, and the input goes on.
		static void Raise(Action<ControllerStatusChangedEventArgs> handler, Joystick joystick)
		{
			try
			{
				handler(new ControllerStatusChangedEventArgs(joystick.type, joystick.id));
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogException(e);
			}
		}

		internal static void RaiseDisconnected(Joystick joystick)
		{
			Action<ControllerStatusChangedEventArgs> handler = ControllerDisconnectedEvent;
			if (handler != null)
			{
				Raise(handler, joystick);
			}
		}

		public sealed class PlayerHelper
		{
			readonly List<Player> players = new List<Player>();
			readonly ReadOnlyCollection<Player> playersView;

			internal PlayerHelper()
			{
				for (int i = 0; i < 4; i++)
				{
					players.Add(new Player(i));
				}
				playersView = players.AsReadOnly();
			}

			public IList<Player> Players
			{
				get { return playersView; }
			}

			// Null (as Rewired after logging an error) for an id that is no player.
			public Player GetPlayer(int playerId)
			{
				foreach (Player player in players)
				{
					if (player.id == playerId)
					{
						return player;
					}
				}
				return null;
			}
		}

		public sealed class ControllerHelper
		{
			readonly List<Joystick> joysticks = new List<Joystick>();
			readonly ReadOnlyCollection<Joystick> joysticksView;
			int nextJoystickId;

			internal ControllerHelper()
			{
				joysticksView = joysticks.AsReadOnly();
			}

			public int joystickCount
			{
				get { return joysticks.Count; }
			}

			public IList<Joystick> Joysticks
			{
				get { return joysticksView; }
			}

			public Joystick GetJoystick(int joystickId)
			{
				foreach (Joystick joystick in joysticks)
				{
					if (joystick.id == joystickId)
					{
						return joystick;
					}
				}
				return null;
			}

			public bool IsControllerAssigned(ControllerType controllerType, int controllerId)
			{
				foreach (Player player in players.Players)
				{
					if (player.controllers.Holds(controllerType, controllerId))
					{
						return true;
					}
				}
				return false;
			}

			internal bool IsConnected(Joystick joystick)
			{
				return joysticks.Contains(joystick);
			}

			// With auto-assignment on, a new joystick goes to the first player that holds none (before the event).
			internal Joystick Connect(string name, Guid hardwareTypeGuid, bool supportsVibration)
			{
				Joystick joystick = new Joystick(nextJoystickId++, name, hardwareTypeGuid, supportsVibration);
				joysticks.Add(joystick);
				if (configuration.autoAssignJoysticks)
				{
					foreach (Player player in players.Players)
					{
						if (player.controllers.joystickCount == 0)
						{
							player.controllers.AddController(joystick, true);
							break;
						}
					}
				}
				RaiseConnected(joystick);
				return joystick;
			}

			// The joystick leaves the list and every player before the event fires.
			internal void Disconnect(Joystick joystick)
			{
				if (!joysticks.Remove(joystick))
				{
					return;
				}
				joystick.StopVibration();
				foreach (Player player in players.Players)
				{
					player.controllers.Remove(joystick);
				}
				RaiseDisconnected(joystick);
			}
		}

		public sealed class MappingHelper
		{
			static readonly IList<InputLayout> noLayouts = new List<InputLayout>().AsReadOnly();

			internal MappingHelper()
			{
			}

			// The joystick layouts of the scene's input manager data.
			public IList<InputLayout> JoystickLayouts
			{
				get
				{
					InputManager_Base current = Manager;
					if (current == null || current.userData == null)
					{
						return noLayouts;
					}
					return current.userData.joystickLayouts.AsReadOnly();
				}
			}
		}

		public sealed class ConfigHelper
		{
			internal ConfigHelper()
			{
				defaultJoystickAxis2DDeadZoneType = DeadZone2DType.Radial;
			}

			// Off by default: the game assigns joysticks itself (RewiredInputAssign).
			public bool autoAssignJoysticks { get; set; }
			public DeadZone2DType defaultJoystickAxis2DDeadZoneType { get; set; }
			public bool force4WayHats { get; set; }
		}
	}
}
