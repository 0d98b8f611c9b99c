/*
 * A parameterless callback for SDK initialisation.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
