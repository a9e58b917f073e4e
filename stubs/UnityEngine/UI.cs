// Stand-in for the UnityEngine.UI namespace: the scripts import it but use none of its types.
namespace UnityEngine.UI
{
    // A namespace reaches the compiled assembly only through a type declared in it.
    internal static class NamespaceHolder { }
}
