namespace Data.Entity.Basis {
     /// <summary>
     /// Entities that are flagged as deleted instead of being removed.
     /// </summary>
     public interface IDelete {
          bool IsDeleted { get; set; }
     }
}
