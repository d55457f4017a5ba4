/*
 * Generic delegate families for zero to five parameters, one returning R and one returning
 * nothing, plus an interface for objects that are notified when recycled.
 */
namespace RaldaVel
{
	/// <summary>
	/// Each arity is a distinct generic type sharing the name Delegate, told apart by its number of
	/// type arguments; R always comes first.
	/// </summary>
	public delegate R Delegate<R>();
	public delegate R Delegate<R, Par1>(Par1 par1);
	public delegate R Delegate<R, Par1, Par2>(Par1 par1, Par2 par2);
	public delegate R Delegate<R, Par1, Par2, Par3>(Par1 par1, Par2 par2, Par3 par3);
	public delegate R Delegate<R, Par1, Par2, Par3, Par4>(Par1 par1, Par2 par2, Par3 par3, Par4 par4);
	public delegate R Delegate<R, Par1, Par2, Par3, Par4, Par5>(Par1 par1, Par2 par2, Par3 par3, Par4 par4, Par5 par5);

	public interface IObjectRecycle
	{
		void OnObjectRecycle();
	}

	public delegate void VoidDelegate();
	public delegate void VoidDelegate<Par1>(Par1 par1);
	public delegate void VoidDelegate<Par1, Par2>(Par1 par1, Par2 par2);
	public delegate void VoidDelegate<Par1, Par2, Par3>(Par1 par1, Par2 par2, Par3 par3);
	public delegate void VoidDelegate<Par1, Par2, Par3, Par4>(Par1 par1, Par2 par2, Par3 par3, Par4 par4);
	public delegate void VoidDelegate<Par1, Par2, Par3, Par4, Par5>(Par1 par1, Par2 par2, Par3 par3, Par4 par4, Par5 par5);
}
