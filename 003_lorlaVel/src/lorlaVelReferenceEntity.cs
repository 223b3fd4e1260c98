/*
 * Entity base that adds a string Code to lorlaVelEntity.
 */
namespace lorlaVel
{
    public class lorlaVelReferenceEntity : lorlaVelEntity, IbLoyalReferenceEntity
    {       
        public string Code { get; set; }
           

        public lorlaVelReferenceEntity() { }
    }
}
