/*
 * Links an external id to the system it comes from, with a flag that says whether the link is
 * verified.
 */
using Newtonsoft.Json;
using System;
using System.Text.Json.Serialization;

namespace lorlaVel
{
    public class SystemExternalId
    {
        public Guid SystemUid { get; set; }
        public string ExternalId { get; set; }
        public bool Verified { get; set; }

        /// <summary>
        /// Alias for SystemUid that both Newtonsoft and System.Text.Json ignore, so JSON only ever
        /// holds SystemUid.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public Guid ApplicationSystemUid { get { return this.SystemUid; } set { this.SystemUid = value; } }

        public SystemExternalId() { }

        public SystemExternalId(Guid systemUid, string externalId, bool verified)
        {
            this.SystemUid = systemUid;
            this.ExternalId = externalId;
            this.Verified = verified;
        }

        /// <summary>
        /// Same as the three-argument constructor, with Verified set to false.
        /// </summary>
        public SystemExternalId(Guid systemUid, string externalId)
        {
            this.SystemUid = systemUid;
            this.ExternalId = externalId;
            this.Verified = false;
        }
    }
}
