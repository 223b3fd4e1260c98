/*
 * Creating the deleter loads the database settings; the program then deletes the fixed list of
 * custom button rows.
 */
using RemoveAppLocalFile;

namespace ClearDataApp
{
    static class Program
    {
        static void Main()
        {
            DeleteCustomButtons objDeleteCustomButtons = new DeleteCustomButtons();
            objDeleteCustomButtons.DeleteCustomButtonsCommand();
        }
    }
}
