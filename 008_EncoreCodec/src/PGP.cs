namespace EncoreCodec.PGP
{
    // 007 imports this namespace but uses nothing from it; a namespace is only seen by other
    // assemblies through a type in it.
    internal static class PGPNamespace
    {
    }
}
