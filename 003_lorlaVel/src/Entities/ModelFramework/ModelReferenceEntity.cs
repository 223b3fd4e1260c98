namespace lorlaVel.Entities.ModelFramework
{
    /// <summary>
    /// Create a new reference entity
    /// </summary>
    public abstract class ModelReferenceEntity : ModelEntity, IReferenceEntity
    {
        public ModelReferenceEntity()
        {

        }

        /// <summary>
        /// For Reference Entities, the Code is the unique record identifier for the row.
        /// </summary>
        public abstract string Code { get; set; }

    
        /// <summary>
        /// Code is checked before the subclass hooks run. A null or empty Code adds a rule, but a
        /// whitespace-only Code passes.
        /// </summary>
        protected override void Validate()
        {
            if (string.IsNullOrEmpty(this.Code))
                this.AddBrokenRule(new BusinessRule("Code is required for " + this.GetType().Name + "."));

            OnValidate();
        }
    }
}
