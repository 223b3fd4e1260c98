/*
 * Carries one system alert: its category, source service, type and identity, the cart, line and
 * optional hook it concerns, message and detail text, and snippet data with its code and
 * arguments.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Entities
{
    /// <summary>
    /// Data Transfer Object (DTO) for lorlaVel System Alerts
    /// </summary>
    public class Alert : ExpandableEntity
    {
        public AlertCategory Category { get; set; }

		public ServiceType Source { get; set; }

		public Guid TypeUid { get; set; }

		public Guid Uid { get; set; }

        public List<string> Message { get; set; }

        public List<string> Detail { get; set; }

        public Guid CartUid { get; set; }

        public Guid LineUid { get; set; }

        public Guid? HookUid { get; set; }

        public string SnippetUrl { get; set; }

        public IList<string> AdditionalData { get; set; }

		public string SnippetCode { get; set; }

		public IDictionary<string, string> SnippetArgs { get; set; }

        public Alert()
        {
            // Only Message and Detail start as empty lists; AdditionalData and SnippetArgs stay
            // null until a caller sets them.
            Message = new List<string>();
            Detail = new List<string>();
        }
    }
}
