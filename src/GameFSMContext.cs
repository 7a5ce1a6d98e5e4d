using statemap;
using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
public sealed class GameFSMContext : statemap.FSMContext {
    #region Constructors

    public GameFSMContext(GameStateMachine owner) : base(Map.StartState) {
        _owner = owner;
    }

    #endregion

    #region Members

    public GameStateMachineState State {
        get {
            if (state_ == null) {
                throw (new statemap.StateUndefinedException());
            } else {
                return ((GameStateMachineState) state_);
            }
        }

        set { SetState(value); }
    }

    public GameStateMachine Owner {
        get { return (_owner); }
        set { _owner = value; }
    }

    [NonSerialized]
    private GameStateMachine _owner;

    #endregion

    public override void EnterStartState() {
        State.Entry(this);
        return;
    }

    public void AddPlayer(PlayerConfig playerConf) {
        transition_ = "AddPlayer";
        State.AddPlayer(this,
            playerConf);
        transition_ = string.Empty;
        return;
    }

    public void CloseRegistration() {
        transition_ = "CloseRegistration";
        State.CloseRegistration(this);
        transition_ = string.Empty;
        return;
    }

    public void OnBotConnected() {
        transition_ = "OnBotConnected";
        State.OnBotConnected(this);
        transition_ = string.Empty;
        return;
    }

    public void OnEverythingSetup() {
        transition_ = "OnEverythingSetup";
        State.OnEverythingSetup(this);
        transition_ = string.Empty;
        return;
    }

    public void OnGameCreated() {
        transition_ = "OnGameCreated";
        State.OnGameCreated(this);
        transition_ = string.Empty;
        return;
    }

    public void OnGameTimeOver() {
        transition_ = "OnGameTimeOver";
        State.OnGameTimeOver(this);
        transition_ = string.Empty;
        return;
    }

    public void OnLastManStanding() {
        transition_ = "OnLastManStanding";
        State.OnLastManStanding(this);
        transition_ = string.Empty;
        return;
    }

    public void RegisterPlayerToTournament(PlayerConfig playerConf) {
        transition_ = "RegisterPlayerToTournament";
        State.RegisterPlayerToTournament(this,
            playerConf);
        transition_ = string.Empty;
        return;
    }

    public void RestartGame() {
        transition_ = "RestartGame";
        State.RestartGame(this);
        transition_ = string.Empty;
        return;
    }

    public void StartGame() {
        transition_ = "StartGame";
        State.StartGame(this);
        transition_ = string.Empty;
        return;
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
    public abstract class GameStateMachineState : statemap.State {
        #region Constructors

        internal GameStateMachineState(string name, int id) : base(name, id) {
        }

        #endregion

        protected internal virtual void Entry(GameFSMContext context) { }

        protected internal virtual void Exit(GameFSMContext context) { }

        protected internal virtual void AddPlayer(GameFSMContext context, 
            PlayerConfig playerConf) {
            Default(context);
            return;
        }

        protected internal virtual void CloseRegistration(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void OnBotConnected(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void OnEverythingSetup(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void OnGameCreated(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void OnGameTimeOver(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void OnLastManStanding(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void RegisterPlayerToTournament(GameFSMContext context, 
            PlayerConfig playerConf) {
            Default(context);
            return;
        }

        protected internal virtual void RestartGame(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void StartGame(GameFSMContext context) {
            Default(context);
            return;
        }

        protected internal virtual void Default(GameFSMContext context) {
            throw (new statemap.TransitionUndefinedException(
                "State: " +
                    context.State.Name +
                    ", Transition: " +
                    context.GetTransition()));
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
    internal abstract class Map {
        #region Constructors

        protected Map()
        {
        }

        #endregion

        #region Members

        [NonSerialized]
        internal readonly static Map_Default.Map_StartState
            StartState = new
            Map_Default.Map_StartState(
                "Map.StartState",
                0);
        [NonSerialized]
        internal readonly static Map_Default.Map_ConnectBot
            ConnectBot = new
            Map_Default.Map_ConnectBot(
                "Map.ConnectBot",
                1);
        [NonSerialized]
        internal readonly static Map_Default.Map_OpenTournament
            OpenTournament = new
            Map_Default.Map_OpenTournament(
                "Map.OpenTournament",
                2);
        [NonSerialized]
        internal readonly static Map_Default.Map_TournamentRunning
            TournamentRunning = new
            Map_Default.Map_TournamentRunning(
                "Map.TournamentRunning",
                3);
        [NonSerialized]
        internal readonly static Map_Default.Map_GenerateNewGame
            GenerateNewGame = new
            Map_Default.Map_GenerateNewGame(
                "Map.GenerateNewGame",
                4);
        [NonSerialized]
        internal readonly static Map_Default.Map_RegistrationOpen
            RegistrationOpen = new
            Map_Default.Map_RegistrationOpen(
                "Map.RegistrationOpen",
                5);
        [NonSerialized]
        internal readonly static Map_Default.Map_RegistrationClosed
            RegistrationClosed = new
            Map_Default.Map_RegistrationClosed(
                "Map.RegistrationClosed",
                6);
        [NonSerialized]
        internal readonly static Map_Default.Map_GameRunning
            GameRunning = new
            Map_Default.Map_GameRunning(
                "Map.GameRunning",
                7);
        [NonSerialized]
        internal readonly static Map_Default.Map_GameOver
            GameOver = new
            Map_Default.Map_GameOver(
                "Map.GameOver",
                8);
        [NonSerialized]
        private readonly static Map_Default
            Default = new
            Map_Default(
                "Map.Default",
                -1);

        #endregion
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
    internal class Map_Default : GameStateMachineState {
        #region Constructors

        internal Map_Default(string name, int id) : base(name, id) {
        }

        #endregion

        protected internal override void Default(GameFSMContext context) {
            return;
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_StartState : Map_Default {
            #region Constructors

            internal Map_StartState(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void OnEverythingSetup(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.ConnectBot;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_ConnectBot : Map_Default {
            #region Constructors

            internal Map_ConnectBot(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.ConnectBot();
            }

            protected internal override void OnBotConnected(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;

                if (ctxt.config.gameMode == GameMode.Tournament) {
                    context.State.Exit(context);
                    context.State = Map.OpenTournament;
                    context.State.Entry(context);
                    return;
                }

                context.State.Exit(context);
                context.State = Map.GenerateNewGame;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_OpenTournament : Map_Default {
            #region Constructors

            internal Map_OpenTournament(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.StartTournamentEntryCountDown();
            }

            protected internal override void CloseRegistration(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.TournamentRunning;
                context.State.Entry(context);
                return;
            }

            protected internal override void RegisterPlayerToTournament(GameFSMContext context, 
                PlayerConfig playerConf) {
                GameStateMachine ctxt = context.Owner;
                GameStateMachineState prevState = context.State;

                // Turn off FSM state while executing an entry/exit/transition action.
                context.ClearState();
                try {
                    ctxt.OnAddPlayerToTournament(playerConf);
                } finally {
                    context.State = prevState;
                }

                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_TournamentRunning : Map_Default {
            #region Constructors

            internal Map_TournamentRunning(string name, int id) : base (name, id) {
            }

            #endregion
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_GenerateNewGame : Map_Default {
            #region Constructors

            internal Map_GenerateNewGame(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.GenerateNewGame();
            }

            protected internal override void OnGameCreated(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.RegistrationOpen;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_RegistrationOpen : Map_Default {
            #region Constructors

            internal Map_RegistrationOpen(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.SendChatMessage("Registration is now open. Type !dance to enter and !bottle to throw bottles");
            }

            protected internal override void AddPlayer(GameFSMContext context, 
                PlayerConfig playerConf) {
                GameStateMachine ctxt = context.Owner;

                if (ctxt.Players == 1) {
                    GameStateMachineState prevState = context.State;

                    // Turn off FSM state while executing an entry/exit/transition action.
                    context.ClearState();
                    try {
                        ctxt.OnAddPlayer(playerConf);
                        ctxt.StartCloseRegistrationTimer();
                    } finally {
                        context.State = prevState;
                    }

                    return;
                }
                else
                {
                    GameStateMachineState prevState = context.State;

                    // Turn off FSM state while executing an entry/exit/transition action.
                    context.ClearState();
                    try {
                        ctxt.OnAddPlayer(playerConf);
                    } finally {
                        context.State = prevState;
                    }

                    return;
                }
            }

            protected internal override void CloseRegistration(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.RegistrationClosed;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_RegistrationClosed : Map_Default {
            #region Constructors

            internal Map_RegistrationClosed(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;

                ctxt.SendChatMessage("Registration is now closed");
                ctxt.StartGameTimer(1);
            }

            protected internal override void StartGame(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.GameRunning;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_GameRunning : Map_Default {
            #region Constructors

            internal Map_GameRunning(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.StartGame();
            }

            protected internal override void OnGameTimeOver(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.GameOver;
                context.State.Entry(context);
                return;
            }

            protected internal override void OnLastManStanding(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.GameOver;
                context.State.Entry(context);
                return;
            }
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute ("smc", " v. 6.6.0")]
        internal class Map_GameOver : Map_Default {
            #region Constructors

            internal Map_GameOver(string name, int id) : base (name, id) {
            }

            #endregion

            protected internal override void Entry(GameFSMContext context) {
                GameStateMachine ctxt = context.Owner;
                ctxt.GameOver();
            }

            protected internal override void RestartGame(GameFSMContext context) {
                context.State.Exit(context);
                context.State = Map.GenerateNewGame;
                context.State.Entry(context);
                return;
            }
        }
    }
}
