/*
 * Builds an Entity Framework connection string that wraps the given SQL Server connection string
 * with the SqlClient provider and the ImpactModel mapping resources. The namespace work at the top
 * does not change the result.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Infrastructure;
using System.Linq.Expressions;


namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Services.Impact.InMemoryEngine
{
    public static class DbContextHelper
    {
        /// <summary>
        /// This method helps to raw a connecting string from the calling app (NOT the library)
        /// </summary>
        /// <param name="connectionString">The connection string</param>
        /// <param name="contextType">The typeof() the context class</param>
        public static string GetEntityConnectionString(string connectionString, Type contextType)
        {
            // For example, the namespace "A.B.C" in assembly "A.B" becomes ".C", then "C", then
            // "C.".
            var sContextNamespace = contextType.Namespace.Replace(contextType.Assembly.GetName().Name, "");
            if (sContextNamespace.Length > 0 && sContextNamespace.StartsWith("."))
                sContextNamespace = sContextNamespace.Substring(1, sContextNamespace.Length - 1);

            if (sContextNamespace.Length > 1 && !sContextNamespace.EndsWith("."))
                sContextNamespace = sContextNamespace + ".";

            return new EntityConnectionStringBuilder
            {
                Provider = "System.Data.SqlClient",
                ProviderConnectionString = connectionString.ToString(),
                Metadata = "res://*/ImpactModel.csdl|res://*/ImpactModel.ssdl|res://*/ImpactModel.msl"
            }.ToString();
        }
    }
}
