/*
 * Base for panels that follow the player of the nearest PlayerGUIRoot among their parents. The
 * root is looked up lazily and cached. On awake and on every parent change, the panel subscribes
 * to the root's player set, dispose and input events, dropping its old root's handlers first.
 * Subclasses react through the three virtual hooks.
 */
namespace LannoRen.Functionality
{
	public class PlayerPanel : LannoRen.Layout.Panel
	{
		private PlayerGUIRoot m_PlayerGUIRoot;

		public PlayerPanel()
		{
		}

		public PlayerGUIRoot playerGUIRoot
		{
			get
			{
				// A failed lookup leaves the field null, so each access searches the parents
				// again.
				if (m_PlayerGUIRoot == null)
				{
					this.m_PlayerGUIRoot = base.transform.GetComponentInParent<PlayerGUIRoot>();
				}
				return this.m_PlayerGUIRoot;
			}
		}

		public PlayerInputType inputType
		{
			get
			{
				if (playerGUIRoot != null)
				{
					return playerGUIRoot.playerInputType;
				}
				return PlayerInputType.None;
			}
		}

		protected override void OnTransformParentChanged()
		{
			base.OnTransformParentChanged();
			if (this.m_PlayerGUIRoot != null)
			{
				this.m_PlayerGUIRoot.onPlayerSet -= this.OnPlayerSet;
				this.m_PlayerGUIRoot.onPlayerDispose -= this.OnPlayerDispose;
				this.m_PlayerGUIRoot.onPlayerInputChanged -= this.OnPlayerInputChagned;
			}
			this.m_PlayerGUIRoot = null;
			this.RegisterToGUIRoot();
		}

		public Gameplay.Player player
		{
			get
			{
				return this.playerGUIRoot.player;
			}
		}

		private void RegisterToGUIRoot()
		{
			if (playerGUIRoot != null)
			{
				// Removing before adding keeps each handler subscribed once even when registration
				// repeats.
				playerGUIRoot.onPlayerSet -= this.OnPlayerSet;
				playerGUIRoot.onPlayerSet += this.OnPlayerSet;
				playerGUIRoot.onPlayerDispose -= this.OnPlayerDispose;
				playerGUIRoot.onPlayerDispose += this.OnPlayerDispose;
				playerGUIRoot.onPlayerInputChanged -= this.OnPlayerInputChagned;
				playerGUIRoot.onPlayerInputChanged += this.OnPlayerInputChagned;
                // A player already present when registering is replayed at once, so late panels
                // show it.
                if (player != null)
                {
                    OnPlayerSet();
                    OnPlayerInputChagned(playerGUIRoot.playerInputType);
                }
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			this.RegisterToGUIRoot();
		}

		protected virtual void OnPlayerSet()
		{
			this.OnPlayerInputChagned(playerGUIRoot.playerInputType);
		}

		protected virtual void OnPlayerDispose(Gameplay.Player oldPlayer)
		{
		}

		protected virtual void OnPlayerInputChagned(PlayerInputType input)
		{
		}
	}
}
