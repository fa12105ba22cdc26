// Stand-in for PelviMexDatabaseUtilities.InterfaceData, the outside database library's row
// interface: an object that reads itself from and writes itself to a DataRow, with a row ID.
using System.Data;

namespace PelviMexDatabaseUtilities
{
    public interface InterfaceData
    {
        bool GetFromRow(DataRow Row);
        bool AddToRow(DataRow Row);
        void SetID(int ID);
        int GetID();
    }
}
