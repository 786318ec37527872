namespace Aurelion
{
	/// <summary>
	/// Rewired action ids read straight from the player's input.
	/// </summary>
	enum Actions
	{
		Special = 10
	}
}
