/*
 * Marks whether card data was entered manually or swiped.
 */
namespace LorlaVel.VSFramework.Helpers
{
    public enum FinancialCardEntryMode
    {
        Manual = 0,
        Swiped = 1,
    }
}
