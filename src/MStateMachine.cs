// The game's small state machine: states with Enter/Execute/Exit run for an owner, and the entity base class.
namespace MStateMachine
{
	public class State<T>
	{
		public virtual void Enter(T owner) { }
		public virtual void Execute(T owner) { }
		public virtual void Exit(T owner) { }
	}

	public class StateMachine<T>
	{
		private T owner;
		private State<T> global;

		public State<T> CurState { get; private set; }
		public State<T> PreState { get; private set; }

		// Sets the states without entering any of them.
		public void Init(T owner, State<T> current = null, State<T> previous = null, State<T> global = null)
		{
			this.owner = owner;
			CurState = current;
			PreState = previous;
			this.global = global;
		}

		public void Update()
		{
			if (global != null) global.Execute(owner);
			if (CurState != null) CurState.Execute(owner);
		}

		// Exits the current state and enters the new one; null only exits.
		public void ChangeState(State<T> state)
		{
			if (CurState != null) CurState.Exit(owner);
			PreState = CurState;
			CurState = state;
			if (CurState != null) CurState.Enter(owner);
		}
	}

	public class BaseGameEntity
	{
		protected int id;  // not unique: every AI uses 5

		public BaseGameEntity(int id)
		{
			this.id = id;
		}

		public virtual void Init() { }
		public virtual void Update() { }
	}
}
