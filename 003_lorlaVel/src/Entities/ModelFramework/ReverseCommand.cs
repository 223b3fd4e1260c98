/*
 * A command that targets another command by its Uid; GetEntityUid returns that CommandUid.
 */
using lorlaVel.Commands;
using System;

namespace lorlaVel.Entities.ModelFramework
{
    public class ReverseCommand : ModelCommand
    {
        public ReverseCommand()
        {

        }

        public Guid CommandUid { get; set; }

        public override Guid? GetEntityUid()
        {
            // Never null here; an unset CommandUid comes back as Guid.Empty.
            return CommandUid;
        }
    }
}
