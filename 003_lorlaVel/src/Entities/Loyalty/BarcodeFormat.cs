/*
 * Lists barcode formats; the byte base type keeps each value to one byte.
 */
namespace lorlaVel.Entities.Loyalty
{
    public enum BarcodeFormat : byte
    {
        QR = 0,
        Pdf417 = 1,
        Aztec = 2,
        Code128 = 3
    }
}
