/*
 * Asynchronously maps entity codes to Guid or int ids and ids back to codes, and lists every code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace lorlaVel.Entities.ModelFramework
{
	public interface IEntityIdResolver
	{
		Task<Guid?> GetEntityUidByCodeAsync(string code);
		Task<int?> GetEntityIdByCodeAsync(string code);
		Task<string> GetEntityCodeByIdAsync(int id);
		Task<IEnumerable<string>> GetAllCodesAsync();
	}
}
