using System;

namespace lorlaVel.Entities.ModelFramework
{
    /// <summary>
    /// This base class is use when creating entities that are to be transactional in nature
    /// </summary>
    public abstract class ModelTransactionEntity : ModelEntity
    {
        /// <summary>
        /// Nullable, so a transaction entity can exist without a linked command.
        /// </summary>
        public Guid? CommandUid { get; set; }

        public ModelTransactionEntity()
        {
            
        }
    }
}
