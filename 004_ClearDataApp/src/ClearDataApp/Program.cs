using ClearDataApp;
using RemoveAppLocalFile;
using System.Data.SqlClient;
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
