using System;

namespace lorlaVel.Entities.ModelFramework
{
    public class ModelCommandResponse : lorlaVel.Commands.CommandResponse
    {
		public ModelCommandResponse()
        {
			// Defaults to false, so a response reports no new transaction unless this is set.
			this.IsNewTransaction = false;
        }

		/// <summary>
		/// This is to indicate the TransactionUid of the transaction that is associated with the command UID
		/// </summary>
		public Guid? TransactionUid { get; set; }
		public bool IsNewTransaction { get; set; }
    }
}
