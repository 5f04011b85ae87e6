/*
 * Application root for the client. Initialize registers serialization bindings; creates the user,
 * the home screen, the state machine states and the DB, lobby and battle mediators; and queues
 * init tasks for the base class to run. When those tasks finish, OnInitializationComplete offers
 * to rejoin a battle the user is already in and enters the Home state. The Home and Battle states
 * swap screens through ScreenManager, and battle launchers return to Home through
 * OnBattleComplete. Dispose moves the state machine to None before tearing down the screen and
 * mediators.
 */
using System.Collections.Generic;
using ClientFramework.App;
using ClientFramework.Battles;
using ClientFramework.Battles.Launchers;
using ClientFramework.Lobby;
using ClientFramework.UI.Screens;
using ClientFramework.UI.Windows.Default;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon;
using Framework.Photon.Data.Battle;
using Games.Heroes.Core;
using Games.Heroes.Core.Data.Static;
using HopShared.App;
using HopShared.App.Data;
using UnityEngine;
using UnityEngine.UI;

namespace App
{
    public class HopApplication : ClientApplication
    {
	    public AppSettings settings;

	    public App.DB.HopDBMediator dbMediator;
        public LobbyMediator lobbyMediator;
        public BattleMediator battleMediator;
        public Home.HomeScreen homeScreen;
        
        public Dictionary<string, StaticGameDataBase> staticGameDataCollection { get; protected set; }

        /// <summary>
        /// Typed access to the base singleton; `as` yields null if the running ClientApplication is
        /// a different subclass.
        /// </summary>
        public static HopApplication instance { get { return ClientApplication.instance as HopApplication; } }

        protected override bool Initialize()
        {
            if (!base.Initialize())
                return false;

	        Framework.Photon.ProtobufBindings.Bind();
	        HopShared.App.ProtobufBindings.Bind();
            Games.Heroes.ProtobufBindings.Bind();
            Games.Duel.ProtobufBindings.Bind();

			settings = new AppSettings();
	        
	        staticGameDataCollection = new Dictionary<string, StaticGameDataBase>();
            appUser = new HopAppUser();

            // This path depends on HopApplicationLauncher having instantiated the environment
            // prefab under the name Environment.
            var camera = GameObject.Find("Environment/VectrosityCamera").GetComponent<Camera>();
            Vectrosity.VectorLine.SetCamera3D(camera);

	        homeScreen = ScreenUIElement.Create<Home.HomeScreen>(screenUIPrefabPath: "App/UI/HomeScreen");

            // None has no actions; Dispose uses it to leave whichever state is current.
            stateMachine.Add((byte)HopAppState.None);

            stateMachine.Add((byte)HopAppState.Home, 
	            (p) =>
	            {
		            ScreenManager.instance.GotoScreen(homeScreen);
	            });

            // The Battle state expects a Battle as its parameter and shows that battle's
            // visualization screen; its exit action is empty.
            stateMachine.Add((byte)HopAppState.Battle, 
	            (p) =>
	            {
		            var battle = (Battle)p;
		            ScreenManager.instance.GotoScreen(battle.visualization.screen);
	            }, 
	            () =>
	            {
	            });

			// classes
			var go = new GameObject("DBMediator");
			// Each mediator is a child of this object, so Unity destroys it along with the
			// application object.
			go.transform.SetParent(transform);
			dbMediator = go.AddComponent<DB.HopDBMediator>();
	        
            go = new GameObject("LobbyMediator");
            go.transform.SetParent(transform);
            lobbyMediator = go.AddComponent<LobbyMediator>();
            
            go = new GameObject("BattleMediator");
            go.transform.SetParent(transform);
            battleMediator = go.AddComponent<BattleMediator>();
            
            // game coordinators
            battleMediator.gameCoordinators.Add(MagicNumbers.gameType, new GameCoordinators.HeroesGameCoordinator());
			// Coordinators are keyed by game type id; HomeScreen looks them up with the same ids
			// and casts them back to these classes.
			battleMediator.gameCoordinators.Add(Games.Duel.Core.MagicNumbers.gameType, new GameCoordinators.DuelGameCoordinator());
			
            // data tasks
            _initializationTaskQueue.AddTask(new InitTasks.StaticGameDataLoadTask("Heroes/Json/StaticGameData/UnitTypes", (data) =>
            {
                staticGameDataCollection[MagicNumbers.gameType] = data;
            }));
            
            // After the static unit data load, the queue runs the DB connection, login and user
            // data fetch, in that order.
            _initializationTaskQueue.AddTask(new InitTasks.DBConnectionTask());
            _initializationTaskQueue.AddTask(new InitTasks.LoginTask());
            _initializationTaskQueue.AddTask(new InitTasks.GetUserDataTask());
            
            // Only online mode queues the lobby and battle server connections and the
            // current-battle query.
            if (settings.serverMode == AppSettings.ServerMode.Online)
            {
	            _initializationTaskQueue.AddTask(new InitTasks.LobbyServerConnectionTask());
	            _initializationTaskQueue.AddTask(new InitTasks.BattleServerConnectionTask());
	            _initializationTaskQueue.AddTask(new InitTasks.GetCurrentBattlesTask());
            }
            
            return true;
        }

	    protected override void OnInitializationComplete()
	    {
            // These are lobbies of battles the user is in. When there is one or more, a message
            // window's action launches a RemoteBattleLauncher for the first lobby id only.
            var lobbyInfos = lobbyMediator.lobbyInfoCollection.GetUserBattleLobbies();
            if (lobbyInfos.Count > 0)
            {
	            MessageWindow.Create("Битва идет", "Подключиться к битве?", () =>
	            {
		            var lobbyId = lobbyInfos[0].id;
                    
                    var go = new GameObject("pve battle launcher");
	            	var launcher = go.AddComponent<RemoteBattleLauncher>();
	            	launcher.Initialize(lobbyId,
	            		lobbyMediator, battleMediator,
	            		OnBattleStarting, OnBattleComplete);
	            	launcher.Launch();
	            });
            }

	        // Home is entered right away, whether or not the rejoin window was shown.
	        stateMachine.SetState((byte)HopAppState.Home);
	    }

	    private void OnBattleStarting(Battle battle)
	    {
		    // As in HomeScreen, the battle becomes the Battle state's parameter so its screen can
		    // be shown.
		    instance.stateMachine.SetState((byte)HopAppState.Battle, battle);
	    }

	    private void OnBattleComplete(Battle battle)
	    {
		    if (ClientApplication.instance.isApplicationQuit)
			    return;
            
		    instance.stateMachine.SetState((byte)HopAppState.Home);
	    }

	    public override void Dispose()
        {
            if (isDisposed)
                return;
            
            // The state machine leaves its current state before the screen and mediators are
            // disposed. The mediators then go in reverse order of their creation.
            stateMachine.SetState((byte)HopAppState.None);

            if (homeScreen != null)
            {
                homeScreen.Dispose();
                homeScreen = null;
            }
            
            if (battleMediator != null)
            {
                battleMediator.Dispose();
                battleMediator = null;
            }
            
            if (lobbyMediator != null)
	        {
		        lobbyMediator.Dispose();
		        lobbyMediator = null;
	        }
            
            if (dbMediator != null)
            {
                dbMediator.Dispose();
                dbMediator = null;
            }
            
            base.Dispose();
        }
    }
}
