namespace LorlaVel.VSFramework.Helpers
{
    /// <summary>
    /// A card number from magnetic stripe track data - Track 1 "%B" + number + "^" name "^" ...,
    /// Track 2 ";" + number + "=" ... - or, without a start sentinel, a number keyed in by hand.
    /// </summary>
    public class FinancialCard
    {
        public FinancialCard(string trackData)
        {
            string data = (trackData ?? string.Empty).Trim();
            if (data.StartsWith("%B") || data.StartsWith("%b"))
            {
                CardNumber = Field(data.Substring(2), '^');
                EntryMode = FinancialCardEntryMode.Swiped;
            }
            else if (data.StartsWith(";"))
            {
                CardNumber = Field(data.Substring(1), '=');
                EntryMode = FinancialCardEntryMode.Swiped;
            }
            else
            {
                CardNumber = data;
                EntryMode = FinancialCardEntryMode.Manual;
            }
        }

        public string CardNumber { get; private set; }

        public FinancialCardEntryMode EntryMode { get; private set; }

        // The number runs up to the field separator, or to the end sentinel of a short track.
        private static string Field(string track, char separator)
        {
            int end = track.IndexOfAny(new[] { separator, '?' });
            return (end < 0 ? track : track.Substring(0, end)).Replace(" ", string.Empty);
        }
    }
}
