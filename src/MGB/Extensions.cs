namespace MGB{
	/// <summary>
	/// Room for additions to the character format; nothing reads it yet.
	/// </summary>
	public class Extensions{
	}
}
