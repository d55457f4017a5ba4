/*
 * Shares one empty array per element type, so callers reuse it instead of allocating.
 */
namespace RaldaVel
{
	public class GData<T> {

        public static readonly T[] emptyArror=new T[0];
	}

}
