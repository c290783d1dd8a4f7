// Stand-in for Dranetia.Phoenix.Common.Model.SituationType (the maker's shared WPF library).
namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    ///     The kind of a situation, named by the part of its type before the '/'.
    /// </summary>
    public enum SituationType
    {
        Unknown,
        Situation,
        External
    }
}
