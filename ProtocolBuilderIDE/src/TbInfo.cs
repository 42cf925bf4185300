using ColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Per-editor data kept in ColoredTextBox.Tag: the autocomplete popup of that editor.
    /// </summary>
    public class TbInfo
    {
        public AutocompleteMenu popupMenu;
    }
}
