/*
 * Extends the standard System.Timers.Timer so each timer instance also carries a short SCP id.
 */
namespace MercuryCim
{
	public class TimerWithScpid : System.Timers.Timer
	{
		/// <summary>
		/// The base timer never sets or reads this, so whoever creates the timer must set it.
		/// </summary>
		public short ScpId { get; set; }
	}
}
