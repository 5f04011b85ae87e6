/*
 * Home screen that shows the player's name and current army as unit cards, and offers six battle
 * buttons: local, PvE and PvP for the Heroes game type, and the same three for the Duel game type.
 * Initialize looks up the child widgets by path and wires the click handlers. Each OnEnable
 * refreshes the caption and rebuilds the army cards from the app user. Every click handler first
 * checks for a running battle, and the server modes also need a ready lobby; it then creates a
 * launcher component on a new GameObject and passes it OnBattleStarting and OnBattleComplete,
 * which switch the application state machine between Battle and Home.
 */
using System.Collections.Generic;
using ClientFramework.Battles;
using ClientFramework.Battles.Launchers;
using ClientFramework.Lobby;
using ClientFramework.UI;
using ClientFramework.UI.Screens;
using ClientFramework.UI.Windows.Default;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon.Data.Battle;
using GameVis.Heroes.UI;
using Games.Heroes.Core;
using Games.Heroes.Core.Data.Static;
using HopShared.App.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace App.Home
{
	/// <summary>
	/// HopApplication creates one instance from the "App/UI/HomeScreen" prefab and shows it
	/// whenever the state machine enters the Home state.
	/// </summary>
	public class HomeScreen : ScreenUIElement
	{
		public Text subCaptionText { get; private set; }
		public RectTransform armyUnitsContainer { get; private set; }
		public Button armiesButton { get; private set; }
		public Button playLocalPveButton { get; private set; }
		public Button playPveButton { get; private set; }
		public Button playPvpButton { get; private set; }
		public Button playLocalDuelPveButton { get; private set; }
		public Button playDuelPveButton { get; private set; }
		public Button playDuelPvpButton { get; private set; }
		/// <summary>
		/// Cards now shown in armyUnitsContainer; ClearArmyUnits disposes and empties this list
		/// before each rebuild, so cards do not pile up across repeated enables.
		/// </summary>
		private List<UnitCardView> _armyUnits = new List<UnitCardView>();

		public HomeScreen()
		{
		}

		protected override bool Initialize()
		{
			// The lookups below depend on the prefab hierarchy: Heroes controls sit under Panel
			// and Duel controls under Duel. A renamed node makes Find return null, and the chained
			// GetComponent call then throws.
			if (!base.Initialize())
				return false;

			subCaptionText = rectTransform.Find("SubCaption").GetComponent<Text>();

			armyUnitsContainer = rectTransform.Find("Panel/Army/UnitsContainer").GetComponent<RectTransform>();
			// armiesButton is only looked up; no click listener is attached to it here.
			armiesButton = rectTransform.Find("Panel/Army/ArmiesButton").GetComponent<Button>();

			playLocalPveButton = rectTransform.Find("Panel/Battles/LocalPve").GetComponent<Button>();
			playLocalPveButton.onClick.AddListener(OnPlayLocalPveClick);

			playPveButton = rectTransform.Find("Panel/Battles/Pve").GetComponent<Button>();
			playPveButton.onClick.AddListener(OnPlayPveClick);

			playPvpButton = rectTransform.Find("Panel/Battles/Pvp").GetComponent<Button>();
			playPvpButton.onClick.AddListener(OnPlayPvpClick);

			playLocalDuelPveButton = rectTransform.Find("Duel/Battles/LocalPve").GetComponent<Button>();
			playLocalDuelPveButton.onClick.AddListener(OnPlayLocalDuelPveClick);

			playDuelPveButton = rectTransform.Find("Duel/Battles/Pve").GetComponent<Button>();
			playDuelPveButton.onClick.AddListener(OnPlayDuelPveClick);

			playDuelPvpButton = rectTransform.Find("Duel/Battles/Pvp").GetComponent<Button>();
			playDuelPvpButton.onClick.AddListener(OnPlayDuelPvpClick);

			return true;
		}

		protected override void OnEnable()
		{
			// Unity can call OnEnable before Initialize has succeeded, while the widget fields are
			// still null, so the refresh is skipped until then.
			if (!isInitialized)
				return;

			subCaptionText.text = "Welcome, " + HopApplication.instance.appUser.socialData.screenName;

			// The army is rebuilt each time the screen is shown, so a change to the current army
			// made elsewhere appears on the next visit.
			UpdateUserArmy();
		}

		private void UpdateUserArmy()
		{
			// Old cards are removed first, so a user without a current army sees an empty
			// container rather than stale cards.
			ClearArmyUnits();

			var user = (HopAppUser)HopApplication.instance.appUser;
			var army = user.currentArmy;
			if (army == null)
				return;

			// Unit types come from the Heroes static data, which HopApplication's
			// StaticGameDataLoadTask stores under the same MagicNumbers.gameType key.
			var staticGameData = (StaticGameData)HopApplication.instance.staticGameDataCollection[MagicNumbers.gameType];

			// Heroes are added before monsters, so their cards come first in the container; each
			// id is looked up in the user's collection, and the item's type indexes unitTypes.
			if (army.heroes != null)
			{
				foreach (var heroId in army.heroes)
				{
					var hero = user.heroes.GetItem(heroId);
					var unitType = staticGameData.unitTypes[hero.type];
					// Every card instantiates the same medium card prefab as a child of
					// armyUnitsContainer.
					var card = UIElement.Create<UnitCardView>("Heroes/UI/UnitCards/UnitCardM", armyUnitsContainer, false, true);
					card.Initialize(unitType);
					_armyUnits.Add(card);
				}
			}

			if (army.monsters != null)
			{
				foreach (var monsterId in army.monsters)
				{
					var monster = user.monsters.GetItem(monsterId);
					var unitType = staticGameData.unitTypes[monster.type];
					var card = UIElement.Create<UnitCardView>("Heroes/UI/UnitCards/UnitCardM", armyUnitsContainer, false, true);
					card.Initialize(unitType);
					_armyUnits.Add(card);
				}
			}
		}

		private void ClearArmyUnits()
		{
			// Each card is disposed before the list itself is emptied.
			foreach (var unit in _armyUnits)
				unit.Dispose();
			
			_armyUnits.Clear();
		}

		private void OnPlayLocalPveClick()
		{
			// Only one battle may run at a time: if the battle mediator already holds a current
			// battle, a message window is shown and nothing launches. The same guard opens every
			// play handler.
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}

			var user = (HopAppUser)HopApplication.instance.appUser;
			var army = user.currentArmy;
			if (army == null)
			{
				MessageWindow.Create("Нет армий", "Создайте армию чтобы сражаться");
				return;
			}

			var battleMediator = HopApplication.instance.battleMediator;
			// The Heroes coordinator registered by HopApplication builds the battle description.
			// LocalBattleLauncher takes no lobby mediator, so this mode makes no server check.
			var coordinator = (GameCoordinators.HeroesGameCoordinator)battleMediator.gameCoordinators[MagicNumbers.gameType];
			var battleDescription = coordinator.CreatePveBattleDescription();

			// Each launcher lives on its own new GameObject, and the two callbacks it receives
			// drive the state switches.
			var go = new GameObject("local battle launcher");
			var launcher = go.AddComponent<LocalBattleLauncher>();
			launcher.Initialize(
				battleDescription, battleMediator, 
				OnBattleStarting, OnBattleComplete
				);
			launcher.Launch();
		}

		private void OnPlayPveClick()
		{
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}

			var lobbyMediator = HopApplication.instance.lobbyMediator;
			// Server modes need a lobby mediator that reports isReady; otherwise the player gets a
			// message window and no launcher is created.
			if (lobbyMediator == null || !lobbyMediator.isReady)
			{
				MessageWindow.Create("Ошибка", "Нет подключения к серверу");
				return;
			}

			var user = (HopAppUser)HopApplication.instance.appUser;
			var army = user.currentArmy;
			if (army == null)
			{
				MessageWindow.Create("Нет армий", "Создайте армию чтобы сражаться");
				return;
			}

			var battleMediator = HopApplication.instance.battleMediator;
			var coordinator = (GameCoordinators.HeroesGameCoordinator)battleMediator.gameCoordinators[MagicNumbers.gameType];
			// The description is the same PvE description the local mode uses, but
			// PveBattleLauncher also receives the lobby mediator.
			var battleDescription = coordinator.CreatePveBattleDescription();

			var go = new GameObject("pve battle launcher");
			var launcher = go.AddComponent<PveBattleLauncher>();
			launcher.Initialize(
				battleDescription, lobbyMediator, battleMediator,
				OnBattleStarting, OnBattleComplete
				);
			launcher.Launch();
		}

		private void OnPlayPvpClick()
		{
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}

			var lobbyMediator = HopApplication.instance.lobbyMediator;
			if (lobbyMediator == null || !lobbyMediator.isReady)
			{
				MessageWindow.Create("Ошибка", "Нет подключения к серверу");
				return;
			}

			var user = (HopAppUser)HopApplication.instance.appUser;
			var army = user.currentArmy;
			if (army == null)
			{
				MessageWindow.Create("Нет армий", "Создайте армию чтобы сражаться");
				return;
			}

			var battleMediator = HopApplication.instance.battleMediator;

			var go = new GameObject("pvp battle launcher");
			var launcher = go.AddComponent<PvpBattleLauncher>();
			// PvP builds no battle description; the launcher only receives the game type id along
			// with the mediators.
			launcher.Initialize(MagicNumbers.gameType,
				lobbyMediator, battleMediator,
				OnBattleStarting, OnBattleComplete
				);
			launcher.Launch();
		}

		private void OnPlayLocalDuelPveClick()
		{
			// Unlike the Heroes handlers, the Duel handlers make no current-army check. This local
			// mode also skips the server check.
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}
            
            	var battleMediator = HopApplication.instance.battleMediator;
            	// The description comes from the Duel coordinator, keyed by the Duel game type
            	// rather than the Heroes one.
            	var coordinator = (GameCoordinators.DuelGameCoordinator)battleMediator.gameCoordinators[Games.Duel.Core.MagicNumbers.gameType];
            	var battleDescription = coordinator.CreatePveBattleDescription();
            
            	var go = new GameObject("local battle launcher");
            	var launcher = go.AddComponent<LocalBattleLauncher>();
            	launcher.Initialize(
            		battleDescription, battleMediator, 
            		OnBattleStarting, OnBattleComplete
            		);
            	launcher.Launch();
		}

		private void OnPlayDuelPveClick()
		{
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}

			// Duel PvE still requires a ready lobby mediator.
			var lobbyMediator = HopApplication.instance.lobbyMediator;
			if (lobbyMediator == null || !lobbyMediator.isReady)
			{
				MessageWindow.Create("Ошибка", "Нет подключения к серверу");
				return;
			}

			var battleMediator = HopApplication.instance.battleMediator;
			var coordinator = (GameCoordinators.DuelGameCoordinator)battleMediator.gameCoordinators[Games.Duel.Core.MagicNumbers.gameType];
			var battleDescription = coordinator.CreatePveBattleDescription();

			var go = new GameObject("pve battle launcher");
			var launcher = go.AddComponent<PveBattleLauncher>();
			launcher.Initialize(
				battleDescription, lobbyMediator, battleMediator,
				OnBattleStarting, OnBattleComplete
				);
			launcher.Launch();
		}

		private void OnPlayDuelPvpClick()
		{
			if (HopApplication.instance.battleMediator.currentBattle != null)
			{
				MessageWindow.Create("Ошибка", "Уже есть запущенная битва");
				return;
			}

			var lobbyMediator = HopApplication.instance.lobbyMediator;
			if (lobbyMediator == null || !lobbyMediator.isReady)
			{
				MessageWindow.Create("Ошибка", "Нет подключения к серверу");
				return;
			}

			var battleMediator = HopApplication.instance.battleMediator;
			
			var go = new GameObject("pve battle launcher");
			var launcher = go.AddComponent<PvpBattleLauncher>();
			// The launcher receives the Duel game type id, so matchmaking targets the Duel game.
			launcher.Initialize(Games.Duel.Core.MagicNumbers.gameType,
				lobbyMediator, battleMediator,
				OnBattleStarting, OnBattleComplete
				);
			launcher.Launch();
		}

		private void OnBattleStarting(Battle battle)
		{
			// The battle is passed as the state parameter; HopApplication's Battle state casts it
			// back and shows the battle's visualization screen.
			HopApplication.instance.stateMachine.SetState((byte)HopAppState.Battle, battle);
		}

		private void OnBattleComplete(Battle battle)
		{
			// While the application is quitting, the state machine is left alone. Otherwise
			// control returns to the Home state, which shows this screen again.
			if (ClientFramework.App.ClientApplication.instance.isApplicationQuit)
				return;
            
			HopApplication.instance.stateMachine.SetState((byte)HopAppState.Home);
		}

		public override void Dispose()
		{
			if (isDisposed)
				return;

			// Cards are disposed first. Then each listener added in Initialize is removed while
			// its button is still assigned, and only after that is the field nulled.
			ClearArmyUnits();

			armyUnitsContainer = null;
			armiesButton = null;

			playLocalPveButton.onClick.RemoveListener(OnPlayLocalPveClick);
			playLocalPveButton = null;

			playPveButton.onClick.RemoveListener(OnPlayPveClick);
			playPveButton = null;

			playPvpButton.onClick.RemoveListener(OnPlayPvpClick);
			playPvpButton = null;

			playLocalDuelPveButton.onClick.RemoveListener(OnPlayLocalDuelPveClick);
			playLocalDuelPveButton = null;

			playDuelPveButton.onClick.RemoveListener(OnPlayDuelPveClick);
			playDuelPveButton = null;

			playDuelPvpButton.onClick.RemoveListener(OnPlayDuelPvpClick);
			playDuelPvpButton = null;

			base.Dispose();
		}
	}
}
