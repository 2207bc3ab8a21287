using DAL.Database.EasierMVC.DB.EF.Schema;
using Infra.CustomException;
using System;
using System.Data.Entity;

namespace DAL.Database.EasierMVC.DB.EF {
     public class DbContextFactory {
          /// <summary>
          /// UI will use me for reference sa Db! Ca ez ez!
          /// </summary>
          public static DbContext Create(Action<string> log = null) {
               // Any constructor failure is wrapped in DalException, so callers catch one
               // exception type.
               try {
                    return new DatabaseContext(log);
               }
               catch(Exception e) {
                    throw new DalException(e);
               }
          }

          /// <summary>
          /// Secodnf constructor para sa domain to domain communication 
          /// </summary>
          public static DbContext Create(string connectionstring, Action<string> log = null) {
               // The string may be a connection string or a configuration entry name; DbContext
               // accepts either.
               try {
                    return new DatabaseContext(connectionstring, log);
               }
               catch(Exception e) {
                    throw new DalException(e);
               }
          }
     }
}
