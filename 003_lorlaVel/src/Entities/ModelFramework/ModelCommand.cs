/*
 * Abstract base for commands that are also model entities. A new instance is Pending, has zero
 * retries and has NewEntityCreated false. Created and Updated start as one UTC time. Each subclass
 * must say which entity Uid it targets.
 */
using lorlaVel.Commands;
using lorlaVel.Extensions;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorlaVel.Entities.ModelFramework
{
	public abstract class ModelCommand : ModelEntity, ICommand
	{
		public ModelCommand()
		{
			// The chained assignment gives Created and Updated the same timestamp, not two
			// separate clock reads.
			this.Created = Updated = DateTime.UtcNow;
			this.Status = CommandStatus.Pending;
			NewEntityCreated = false;
			this.RetryCount = 0;
		}

		public override int Id { get; set; }

		public override DateTime Updated { get; set; }

		public CommandStatus Status { get; set; }
        public string StatusMessage { get; set; }
		public bool NewEntityCreated { get; set; }

		public string ExternalId { get; set; }

		public int? ApplicationSystemId { get; set; }

		/// <summary>
		/// This is used to indicate that it was taken at some store
		/// </summary>
		public string StoreCode { get; set; }
		public string DeviceCode { get; set; }

		public int RetryCount { get; set; }


        /// <summary>
        /// Guid? return type, so a subclass may return null when the command targets no entity.
        /// </summary>
        public abstract Guid? GetEntityUid();
    }


}
