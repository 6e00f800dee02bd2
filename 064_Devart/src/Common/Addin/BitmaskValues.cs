/*
 * Named unsigned constants whose values are the number in the name times 0x100, so the low byte is
 * always zero. For example, Step9 is 0x900 and Step16 is 16 × 0x100 = 0x1000. The names jump from
 * Step9 to Step16.
 */
namespace Devart.Common.Addin
{
    static class BitmaskValues
    {
        // Fields
        public const uint Step1 = 0x100;
        public const uint Step2 = 0x200;
        public const uint Step3 = 0x300;
        public const uint Step4 = 0x400;
        public const uint Step5 = 0x500;
        public const uint Step6 = 0x600;
        public const uint Step7 = 0x700;
        public const uint Step8 = 0x800;
        public const uint Step9 = 0x900;
        public const uint Step16 = 0x1000;
        public const uint Step17 = 0x1100;
        public const uint Step18 = 0x1200;
        public const uint Step19 = 0x1300;
        public const uint Step20 = 0x1400;
        public const uint Step21 = 0x1500;
    }
}
