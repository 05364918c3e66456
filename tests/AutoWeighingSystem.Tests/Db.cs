using AutoScale.DAL;

namespace AutoWeighingSystem.Tests
{
    /// <summary>
    /// Test data on the real MariaDB (db/setup.sh): each test clears what it seeds.
    /// </summary>
    public static class Db
    {
        public static void Exec(string sql, object param = null)
        {
            DbHelper.Execute(sql, param);
        }
    }
}
