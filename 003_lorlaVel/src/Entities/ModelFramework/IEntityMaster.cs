/*
 * Adds to IEntity an int Id, revision and timestamps, plus BeforeInsert, BeforeUpdate and
 * BeforeDelete hooks and a concurrency handler that returns changed field names through an out
 * parameter.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Entities.ModelFramework
{ 
	public interface IEntityMaster : IEntity
	{
		int Id { get; set; }

		long? Revision { get; set; }

		DateTime? Created { get; set; }

		DateTime? CreatedLocal { get; set; }

		DateTime Updated { get; set; }

		DateTime Datestamp { get; set; }

        void BeforeInsert();
        void BeforeUpdate(bool fDoNotChangeUpdatedDate = false);
        void BeforeDelete();
        bool HandleConcurrencyException(IEntityMaster savedEntity, IEntityMaster originalEntity, out ICollection<string> fieldsChanged);
    }
}
