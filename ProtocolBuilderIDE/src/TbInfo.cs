using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Per-editor data kept in FastColoredTextBox.Tag: the autocomplete popup of that editor.
    /// </summary>
    public class TbInfo
    {
        public AutocompleteMenu popupMenu;
    }
}
