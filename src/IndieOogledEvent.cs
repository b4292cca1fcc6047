/// <summary>
/// A character reached the Oogle.
/// </summary>
public class IndieOogledEvent
{
}
