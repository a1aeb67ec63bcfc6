/*
 * Adds a success callback to the base action in five versions, for zero to four result values.
 * Each version holds a public onReceive delegate of matching arity and a protected OnReceive that
 * subclasses call after parsing a response. Each also overrides RemoveAllAction to clear the base
 * error callbacks and then onReceive.
 */
namespace Vellania
{
	public abstract class VellaniaBaseAction : VellaniaBaseActionNoReceive
	{
		/// <summary>
		/// A public delegate field: assigning replaces any earlier listener, while += adds one, and
		/// both are invoked in order.
		/// </summary>
		public UnityEngine.Events.UnityAction onReceive;
		protected	VellaniaBaseAction ()  : base()
		{
		}

		/// <summary>
		/// Does nothing when no listener is attached, so an action can run without anyone waiting
		/// for its result.
		/// </summary>
		protected void OnReceive ()
		{
			if (onReceive != null) {
				onReceive();
			}
		}

		/// <summary>
		/// After this, a reused action reports nothing until its callbacks are assigned again.
		/// </summary>
		public override void RemoveAllAction ()
		{
			base.RemoveAllAction ();
			onReceive = null;
		}

	}

	public abstract class VellaniaBaseAction<T> : VellaniaBaseActionNoReceive
	{
		public UnityEngine.Events.UnityAction<T> onReceive;

		protected	VellaniaBaseAction () : base()
		{
		}

		protected void OnReceive (T t)
		{
			if (onReceive != null) {
				onReceive (t);
			}
		}

		public override void RemoveAllAction ()
		{
			base.RemoveAllAction ();
			onReceive = null;
		}
	}

	public abstract class VellaniaBaseAction<T1, T2> : VellaniaBaseActionNoReceive
	{
		public UnityEngine.Events.UnityAction<T1, T2> onReceive;

		protected	VellaniaBaseAction () : base()
		{
		}

		protected void OnReceive (T1 t1, T2 t2)
		{
			if (onReceive != null) {
				onReceive (t1, t2);
			}
		}
		
		public override void RemoveAllAction ()
		{
			base.RemoveAllAction ();
			onReceive = null;
		}
	}

	public abstract class VellaniaBaseAction<T1, T2, T3> : VellaniaBaseActionNoReceive
	{
		public UnityEngine.Events.UnityAction<T1, T2, T3> onReceive;

		protected	VellaniaBaseAction () : base()
		{
		}

		protected void OnReceive (T1 t1, T2 t2, T3 t3)
		{
			if (onReceive != null) {
				onReceive (t1, t2, t3);
			}
		}
		
		public override void RemoveAllAction ()
		{
			base.RemoveAllAction ();
			onReceive = null;
		}
	}

	public abstract class VellaniaBaseAction<T1, T2, T3, T4> : VellaniaBaseActionNoReceive
	{
		public UnityEngine.Events.UnityAction<T1, T2, T3, T4> onReceive;

		protected	VellaniaBaseAction () : base()
		{
		}

		protected void OnReceive (T1 t1, T2 t2, T3 t3, T4 t4)
		{
			if (onReceive != null) {
				onReceive (t1, t2, t3, t4);
			}
		}
		
		public override void RemoveAllAction ()
		{
			base.RemoveAllAction ();
			onReceive = null;
		}
	}
}
