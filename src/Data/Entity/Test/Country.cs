/*
 * Plain entity; EF takes Id as its key by naming convention.
 */
namespace Data.Entity.Test {
     public class Country {
          public int Id { get; set; }
          public string Name { get; set; }
     }
}
