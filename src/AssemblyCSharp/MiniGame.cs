/*
 * Declares an empty class with only a parameterless constructor and nothing else.
 */
namespace AssemblyCSharp
{
	public class MiniGame
	{
		public MiniGame ()
		{
		}
	}
}
