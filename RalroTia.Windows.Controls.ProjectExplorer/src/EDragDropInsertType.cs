/*
 * Declares four drag-and-drop insert kinds: None, Before, Insert and After.
 */
namespace RalroTia.Windows.Controls.ProjectExplorer
{
    enum EDragDropInsertType
    {
        None,
        Before,
        Insert,
        After
    }
}
