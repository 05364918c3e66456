using System;
using System.Data;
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

        public static DataTable Query(string sql, object param = null)
        {
            return DbHelper.Query(sql, param);
        }

        public static int Int(string sql, object param = null)
        {
            return Convert.ToInt32(DbHelper.Scalar(sql, param));
        }
    }
}
