/*
 * A command of the main window; execute starts it and may return a result object.
 */
namespace gui.Model.MainForm
{
    interface ICommand
    {
        object execute();
    }
}
