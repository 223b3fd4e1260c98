/*
 * Maps the delivery method kinds to their fixed identifiers and back. The two conversion methods
 * are inverses for the five enum members, and any other input throws lorlaVelException.
 */
using System;

namespace lorlaVel.Entities
{
    public class DeliveryMethod
    {
        /// <summary>
        /// Snippet is member 0, so it is the default value of an uninitialized DeliveryMethodType.
        /// </summary>
        public enum DeliveryMethodType
        {
            Snippet,
            Dashboard,
            Email,
            Text,
            MMS
        }

        public static readonly Guid SnippetDeliveryMethodUid = new Guid("ECE5FBBC-5D7B-4303-A082-B3834E07995F");
        public static readonly Guid DashboardDeliveryMethodUid = new Guid("8BBB2A46-4C47-4304-9893-E9A255496173");
        public static readonly Guid EmailDeliveryMethodUid = new Guid("1B5F4044-42D7-47C3-B1AD-E2A3682ACAB5");
        public static readonly Guid TextDeliveryMethodUid = new Guid("B93A8EF2-3B14-4DF4-B123-1EE3D14BDB15");
        public static readonly Guid MMSDeliveryMethodUid = new Guid("2FF881E3-E91C-4A5C-BE4D-FAE085D4C4E5");
        /// <summary>
        /// No DeliveryMethodType member corresponds to this identifier, so passing it to
        /// DeliveryMethodTypeFromUid throws.
        /// </summary>
        public static readonly Guid PushNotificationDeliveryMethodUid = new Guid("37A3AF92-03E0-4CAE-9C5E-ACBA214B1F7F");

        /// <summary>
        /// Identifiers are compared by value, so the case of the hex text in the constants does not
        /// matter. An unknown identifier, including Guid.Empty, throws instead of mapping to a
        /// default.
        /// </summary>
        public static DeliveryMethodType DeliveryMethodTypeFromUid(Guid uid)
        {
            if(uid == SnippetDeliveryMethodUid)
            {
                return DeliveryMethodType.Snippet;
            }
            else if (uid == DashboardDeliveryMethodUid)
            {
                return DeliveryMethodType.Dashboard;
            }
            else if (uid == EmailDeliveryMethodUid)
            {
                return DeliveryMethodType.Email;
            }
            else if (uid == TextDeliveryMethodUid)
            {
                return DeliveryMethodType.Text;
            }
            else if (uid == MMSDeliveryMethodUid)
            {
                return DeliveryMethodType.MMS;
            }
            throw new lorlaVelException($"Unable to convert DeliveryMethod Uid: {uid}");
        }

        public static Guid DeliveryMethodUidFromType(DeliveryMethodType type)
        {
            switch (type)
            {
                case DeliveryMethodType.Snippet:
                    return SnippetDeliveryMethodUid;
                case DeliveryMethodType.Dashboard:
                    return DashboardDeliveryMethodUid;
                case DeliveryMethodType.Email:
                    return EmailDeliveryMethodUid;
                case DeliveryMethodType.Text:
                    return TextDeliveryMethodUid;
                case DeliveryMethodType.MMS:
                    return MMSDeliveryMethodUid;
                // Reached only for integers cast to the enum outside its members, for example
                // (DeliveryMethodType)9.
                default:
                    break;
            }
            throw new lorlaVelException($"Unable to convert DeliveryMethod Type: {type}");
        }
    }
}
