/// <summary>
/// A component with an empty Start, so it adds no behaviour.
/// </summary>
public class PlayIntroAnimations : FoxBase
{
	void Start()
	{
	}
}
