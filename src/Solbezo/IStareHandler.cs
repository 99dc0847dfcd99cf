namespace Solbezo
{
	/// <summary>
	/// A script whose object acts when the player has stared at it for the stare duration.
	/// </summary>
	public interface IStareHandler
	{
		void OnStare(StareEventData eventData);
	}
}
