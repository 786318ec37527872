namespace Aurelion
{
	/// <summary>
	/// The character's main state. The body machine's main state is flight, so this is FlyMain
	/// under the character's own name.
	/// </summary>
	internal class AurelionMain : FlyMain
	{
	}
}
