/*
 * Holds one static connection string shared by every caller; until something sets it, it is null.
 */
namespace BusinessLogicLayer
{
    public class DBConnectionBL
    {
        public static string SetConnectionString { get; set; }
    }
}
