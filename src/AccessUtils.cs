using System;
using System.Data;

namespace AccessUtils
{
    public class AccessUtils
    {
        /// <summary>
        /// Column names and types must match those read in UsersOnTerminal_SC.GetFingerArray and
        /// written in getDataTableFromFingerList.
        /// </summary>
        public static DataTable GenerateFingerTable()
        {
            DataTable returnTable = new DataTable();
            returnTable.Columns.Add("fingerId", typeof(Int32));
            returnTable.Columns.Add("tmpData", typeof(string));
            returnTable.Columns.Add("tmpLength", typeof(Int32));
            returnTable.Columns.Add("tmpDataBytes", typeof(byte[]));
            return returnTable;
        }
    }
}
