/// <summary>
/// A public class with no fields, methods or base type beyond object.
/// </summary>
public class SpriteSwitchCutscene
{
}
