using statemap;using System;using System.CodeDom.Compiler;using System.Diagnostics;using System.Collections.Generic;using System.Text;using System.Text.RegularExpressions;using System.Linq;using System.IO;using System.Xml;
[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
public sealed class TournamentFSMContext : statemap.FSMContext
{
	[System.NonSerialized] private TournamentStateMachine _owner = null;
	public TournamentFSMContext(TournamentStateMachine owner) :  base(TournamentFSMContext.Map.StartState) 
	{
		_owner = owner;
	}
	public TournamentStateMachineState State
	{
		get
		{
			if ((object)(state_) == null)
			{
				throw (new statemap.StateUndefinedException());
			}
			
			return (TournamentStateMachineState)state_;
		}

		set
		{
			SetState(value);
		}
	}

	public TournamentStateMachine Owner
	{
		get
		{
			return _owner;
		}

		set
		{
			_owner = value;
		}
	}

	public override void EnterStartState()
	{
		State.Entry(this);
		return;
	}

	public void CloseRegistration()
	{
		transition_ = "CloseRegistration";
		State.CloseRegistration(this);
		transition_ = "";
		return;
	}

	public void OnBotConnected()
	{
		transition_ = "OnBotConnected";
		State.OnBotConnected(this);
		transition_ = "";
		return;
	}

	public void OnChatCommandCloseRegistration()
	{
		transition_ = "OnChatCommandCloseRegistration";
		State.OnChatCommandCloseRegistration(this);
		transition_ = "";
		return;
	}

	public void OnEverythingSetup()
	{
		transition_ = "OnEverythingSetup";
		State.OnEverythingSetup(this);
		transition_ = "";
		return;
	}

	public void OnGameTimeOver()
	{
		transition_ = "OnGameTimeOver";
		State.OnGameTimeOver(this);
		transition_ = "";
		return;
	}

	public void OnLastManStanding()
	{
		transition_ = "OnLastManStanding";
		State.OnLastManStanding(this);
		transition_ = "";
		return;
	}

	public void OnPlayersAddedToGame()
	{
		transition_ = "OnPlayersAddedToGame";
		State.OnPlayersAddedToGame(this);
		transition_ = "";
		return;
	}

	public void OnSceneLoaded()
	{
		transition_ = "OnSceneLoaded";
		State.OnSceneLoaded(this);
		transition_ = "";
		return;
	}

	public void OnTournamentEnd()
	{
		transition_ = "OnTournamentEnd";
		State.OnTournamentEnd(this);
		transition_ = "";
		return;
	}

	public void OnTournamentPrepared()
	{
		transition_ = "OnTournamentPrepared";
		State.OnTournamentPrepared(this);
		transition_ = "";
		return;
	}

	public void OnTournamentResetDone()
	{
		transition_ = "OnTournamentResetDone";
		State.OnTournamentResetDone(this);
		transition_ = "";
		return;
	}

	public void RegisterPlayerToTournament(PlayerConfig playerConf)
	{
		transition_ = "RegisterPlayerToTournament";
		State.RegisterPlayerToTournament(this, playerConf);
		transition_ = "";
		return;
	}

	public void RestartGame()
	{
		transition_ = "RestartGame";
		State.RestartGame(this);
		transition_ = "";
		return;
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
	public abstract class TournamentStateMachineState : statemap.State
	{
		internal TournamentStateMachineState(string name, int id) : base(name, id)
		{
		}

		protected internal virtual void Entry(TournamentFSMContext context)
		{
			return;
		}

		protected internal virtual void Exit(TournamentFSMContext context)
		{
			return;
		}

		protected internal virtual void CloseRegistration(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnBotConnected(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnChatCommandCloseRegistration(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnEverythingSetup(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnGameTimeOver(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnLastManStanding(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnPlayersAddedToGame(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnSceneLoaded(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnTournamentEnd(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnTournamentPrepared(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void OnTournamentResetDone(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void RegisterPlayerToTournament(TournamentFSMContext context, PlayerConfig playerConf)
		{
			Default(context);
			return;
		}

		protected internal virtual void RestartGame(TournamentFSMContext context)
		{
			Default(context);
			return;
		}

		protected internal virtual void Default(TournamentFSMContext context)
		{
			throw (new statemap.TransitionUndefinedException("State: " + context.State.Name + ", Transition: " + context.GetTransition()));
		}
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
	internal abstract class Map
	{
		protected Map()
		{
		}

		[System.NonSerialized] internal readonly static Map_Default.Map_StartState StartState = new Map_Default.Map_StartState("Map.StartState", 0);
		[System.NonSerialized] internal readonly static Map_Default.Map_ConnectBot ConnectBot = new Map_Default.Map_ConnectBot("Map.ConnectBot", 1);
		[System.NonSerialized] internal readonly static Map_Default.Map_RegistrationOpen RegistrationOpen = new Map_Default.Map_RegistrationOpen("Map.RegistrationOpen", 2);
		[System.NonSerialized] internal readonly static Map_Default.Map_PrepareTournament PrepareTournament = new Map_Default.Map_PrepareTournament("Map.PrepareTournament", 3);
		[System.NonSerialized] internal readonly static Map_Default.Map_GenerateNewGame GenerateNewGame = new Map_Default.Map_GenerateNewGame("Map.GenerateNewGame", 4);
		[System.NonSerialized] internal readonly static Map_Default.Map_GameRunning GameRunning = new Map_Default.Map_GameRunning("Map.GameRunning", 5);
		[System.NonSerialized] internal readonly static Map_Default.Map_GameOver GameOver = new Map_Default.Map_GameOver("Map.GameOver", 6);
		[System.NonSerialized] internal readonly static Map_Default.Map_ReloadingScene ReloadingScene = new Map_Default.Map_ReloadingScene("Map.ReloadingScene", 7);
		[System.NonSerialized] internal readonly static Map_Default.Map_TournamentOver TournamentOver = new Map_Default.Map_TournamentOver("Map.TournamentOver", 8);
		[System.NonSerialized] internal readonly static Map_Default.Map_RestartTournament RestartTournament = new Map_Default.Map_RestartTournament("Map.RestartTournament", 9);
		[System.NonSerialized] private readonly static Map_Default Default = new Map_Default("Map.Default", -1);
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
	internal class Map_Default : TournamentFSMContext.TournamentStateMachineState
	{
		internal Map_Default(string name, int id) : base(name, id)
		{
		}

		protected internal override void Default(TournamentFSMContext context)
		{
			return;
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_StartState : TournamentFSMContext.Map_Default
		{
			internal Map_StartState(string name, int id) : base(name, id)
			{
			}

			protected internal override void OnEverythingSetup(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.ConnectBot;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_ConnectBot : TournamentFSMContext.Map_Default
		{
			internal Map_ConnectBot(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.ConnectBot();
				return;
			}

			protected internal override void OnBotConnected(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.RegistrationOpen;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_RegistrationOpen : TournamentFSMContext.Map_Default
		{
			internal Map_RegistrationOpen(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.OnRegistrationOpen();
				ctxt.SendChatMessage("Registration is now open. Type !dance to enter and !bottle to throw bottles");
				return;
			}

			protected internal override void CloseRegistration(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				context.State.Exit(context);
				context.ClearState();
				try
				{
					ctxt.SendChatMessage("Registration is now closed.");
				}
				finally
				{
					context.State = TournamentFSMContext.Map.PrepareTournament;
					context.State.Entry(context);
				}

				return;
			}

			protected internal override void OnChatCommandCloseRegistration(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				if (ctxt.RegisteredPlayers < 3)
				{
					TournamentFSMContext.TournamentStateMachineState prevState = context.State;
					
					context.ClearState();
					try
					{
						ctxt.SendChatMessage("Unable to close registration, not neough players");
					}
					finally
					{
						context.State = prevState;
					}
				}
				else
				{
					context.State.Exit(context);
					context.ClearState();
					try
					{
						ctxt.SendChatMessage("Registration is now closed.");
					}
					finally
					{
						context.State = TournamentFSMContext.Map.PrepareTournament;
						context.State.Entry(context);
					}
				}

				return;
			}

			protected internal override void RegisterPlayerToTournament(TournamentFSMContext context, PlayerConfig playerConf)
			{
				TournamentStateMachine ctxt = context.Owner;
				if (ctxt.IsMaxPlayers() == true)
				{
					context.State.Exit(context);
					context.ClearState();
					try
					{
						ctxt.OnRegisterPlayerToTournament(playerConf);
						ctxt.SendChatMessage("Registration is now closed, max players reached");
					}
					finally
					{
						context.State = TournamentFSMContext.Map.PrepareTournament;
						context.State.Entry(context);
					}
				}
				else
				{
					TournamentFSMContext.TournamentStateMachineState prevState = context.State;
					
					context.ClearState();
					try
					{
						ctxt.OnRegisterPlayerToTournament(playerConf);
					}
					finally
					{
						context.State = prevState;
					}
				}

				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_PrepareTournament : TournamentFSMContext.Map_Default
		{
			internal Map_PrepareTournament(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.StopRegistrationTimer();
				ctxt.OnPrepareTournament();
				return;
			}

			protected internal override void OnTournamentPrepared(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.GenerateNewGame;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_GenerateNewGame : TournamentFSMContext.Map_Default
		{
			internal Map_GenerateNewGame(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.GenerateNewGame();
				ctxt.AddPlayersToGame();
				return;
			}

			protected internal override void OnPlayersAddedToGame(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.GameRunning;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_GameRunning : TournamentFSMContext.Map_Default
		{
			internal Map_GameRunning(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.StartGame();
				ctxt.StartGameWatchDogTimer();
				return;
			}

			protected internal override void OnGameTimeOver(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				context.State.Exit(context);
				context.ClearState();
				try
				{
					ctxt.GameOver();
				}
				finally
				{
					context.State = TournamentFSMContext.Map.GameOver;
					context.State.Entry(context);
				}

				return;
			}

			protected internal override void OnLastManStanding(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				context.State.Exit(context);
				context.ClearState();
				try
				{
					ctxt.GameOver();
				}
				finally
				{
					context.State = TournamentFSMContext.Map.GameOver;
					context.State.Entry(context);
				}

				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_GameOver : TournamentFSMContext.Map_Default
		{
			internal Map_GameOver(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.StartRestartGameTimer();
				ctxt.CheckIfTournamentOver();
				return;
			}

			protected internal override void OnTournamentEnd(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.TournamentOver;
				context.State.Entry(context);
				return;
			}

			protected internal override void RestartGame(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				if (ctxt.IsTheTournamentOver() == true)
				{
					context.State.Exit(context);
					context.State = TournamentFSMContext.Map.TournamentOver;
					context.State.Entry(context);
				}
				else
				{
					context.State.Exit(context);
					context.State = TournamentFSMContext.Map.ReloadingScene;
					context.State.Entry(context);
				}

				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_ReloadingScene : TournamentFSMContext.Map_Default
		{
			internal Map_ReloadingScene(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.LoadGameScene(true);
				return;
			}

			protected internal override void OnSceneLoaded(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.GenerateNewGame;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_TournamentOver : TournamentFSMContext.Map_Default
		{
			internal Map_TournamentOver(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.OnTournamentOver();
				ctxt.StartRestartTournamentTimer();
				return;
			}

			protected internal override void OnTournamentResetDone(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.RestartTournament;
				context.State.Entry(context);
				return;
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("smc", " v. 6.6.0")]
		internal class Map_RestartTournament : TournamentFSMContext.Map_Default
		{
			internal Map_RestartTournament(string name, int id) : base(name, id)
			{
			}

			protected internal override void Entry(TournamentFSMContext context)
			{
				TournamentStateMachine ctxt = context.Owner;
				ctxt.LoadGameScene(false);
				return;
			}

			protected internal override void OnSceneLoaded(TournamentFSMContext context)
			{
				context.State.Exit(context);
				context.State = TournamentFSMContext.Map.ConnectBot;
				context.State.Entry(context);
				return;
			}
		}
	}
}
