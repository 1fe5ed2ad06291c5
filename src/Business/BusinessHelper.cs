using SAP.Inventory.Application;

namespace SAP.Inventory.Business
{
    public static class BusinessHelper
    {
        /// <summary>The storeroom mapped for the plant and the upstream storeroom code; its code is blank when none is.</summary>
        public static Storeroom StoreroomGet(string plantNumber, string storeroomCode)
        {
            using var connection = Database.Open();
            var code = Database.Command(connection, "SELECT StoreroomCode FROM StoreroomMap WHERE PlantNumber = @0 AND SapStoreroomCode = @1",
                plantNumber, storeroomCode).ExecuteScalar();
            return new Storeroom { StoreroomCode = code as string ?? string.Empty };
        }
    }

    public class Storeroom
    {
        public string StoreroomCode { get; set; }
    }
}
