/*
 * Shows a message box whose text depends on an image index, allowing only one such box at a time.
 * A static flag is tested and set under a lock on the type, so a call made while a box is already
 * open returns at once; the flag is cleared after MessageBox.Show returns. Indexes 1 to 3 take
 * their text from S.lit and pass it through string.Format with one fixed argument. Index 4 uses
 * its S.lit text as is, and any other index shows a null message.
 */
using System.Windows.Forms;

using Devart.Common;

namespace Devart.Data.Salesforce.Design  
{
	internal class ProductInfoDialog
	{
    /// <summary>
    /// Owner window for the box; it is cast to IWin32Window when shown, so it must be one or null,
    /// or the cast throws.
    /// </summary>
    private object iControl;
    /// <summary>
    /// Chooses the message text in ShowMessage: 1 to 4 have their own text, and any other value
    /// gives a null message.
    /// </summary>
    private int iImageIndex;
    /// <summary>
    /// Shared by all instances: true while a box from this class is open, so overlapping calls from
    /// any instance are dropped.
    /// </summary>
    private static bool Showing;

    public ProductInfoDialog(object control, int imageIndex)
		{
			iControl = control;
      iImageIndex = imageIndex;
    }

    public void ShowMessage()
    {
      // The lock makes the test and the set of Showing one step, so two threads cannot both see
      // false and each open a box.
      lock (typeof(ProductInfoDialog))
      {
        if (Showing) return;
        else Showing = true;
      }

      string message;

      #region Text
      switch (iImageIndex)
      {
          case 1:
              message = S.lit(new byte[] { 236, 234, 44, 83, 224, 143, 74, 233, 194, 156, 230, 139, 26, 193, 161, 119,
                          0, 184, 241, 45, 195, 128, 98, 19, 94, 4, 253, 121, 37, 224, 78, 162, 80, 30, 133, 72, 136,
                          96, 118, 250, 216, 106, 33, 86, 98, 6, 157, 224, 249, 58, 105, 186, 23, 113, 239, 79, 55, 192,
                          88, 62, 205, 182, 28, 190, 36, 80, 50, 160, 23, 180, 206, 19, 149, 20, 168, 154, 26, 101, 45,
                          134, 134, 54, 87, 162, 243, 92, 124, 247, 88, 132, 45, 33, 188, 32, 225, 67, 131, 165, 60, 202,
                          0, 9, 182, 248, 41, 190, 129, 225, 217, 246, 244, 90, 82, 89, 194, 240, 197, 245, 108, 219 });
              message = string.Format(message, "dotConnect for Salesforce");
              break;
          case 2:
              message = S.lit(new byte[] { 236, 234, 44, 83, 224, 143, 74, 233, 188, 167, 108, 219, 26, 181, 174, 169,
                          97, 203, 151, 72, 173, 114, 229, 43, 180, 160, 232, 201, 63, 173, 106, 92, 192, 133, 232, 211,
                          184, 132, 88, 140, 150, 28, 235, 103, 10, 93, 83, 181, 228, 138, 104, 150, 221, 79, 3, 82, 50,
                          84, 11, 114, 43, 85, 9, 175, 217, 36, 76, 236, 90, 183, 1, 167, 206, 45, 159, 73, 117, 237, 49,
                          33, 193, 119, 50, 47, 125, 90, 58, 235, 115, 161, 49, 3, 118, 89, 9, 219, 222, 204, 133, 181,
                          26, 166, 231, 103, 254, 79, 88, 234, 213, 184, 49, 98, 103, 33, 240, 6, 229, 118, 30, 147 });
              message = string.Format(message, "dotConnect for Salesforce");
              break;
				case 3:
              message = S.lit(new byte[] { 222, 222, 179, 98, 40, 125, 210, 6, 38, 147, 237, 4, 202, 205, 22, 99,
                          149, 205, 68, 115, 161, 134, 5, 67, 181, 52, 198, 172, 244, 208, 20, 128, 10, 195, 59, 216,
                          227, 136, 7, 163, 237, 162, 68, 59, 173, 10, 96, 170, 243, 98, 119, 5, 221, 155, 103, 195, 248,
                          81, 96, 140, 71, 147, 129, 128, 172, 146, 232, 60, 75, 49, 0, 27, 141, 42, 219, 164, 84, 188,
                          32, 61, 161, 146, 243, 251, 76, 42, 46, 156, 21, 115, 232, 228, 254, 68, 55, 139, 223, 100, 48,
                          133, 181, 233, 171, 36 });
              message = string.Format(message, "http://vendor.example/dotconnect/Salesforce/ordering.html");
              break;
          case 4:
              message = S.lit(new byte[] { 165, 206, 212, 58, 204, 199, 87, 91, 109, 176, 182, 21, 135, 247, 132, 182,
                          62, 223, 93, 89, 147, 149, 79, 134, 251, 212, 212, 54, 53, 91, 240, 89, 53, 45, 117, 123, 32,
                          182, 250, 176, 157, 187, 99, 107, 155, 145, 73, 190, 191, 131, 54, 172, 10, 37, 64, 116, 185,
                          97, 194, 145, 62, 242, 208, 191, 1, 18, 160, 84, 185, 19, 43, 229, 184, 36, 152, 124, 246, 156,
                          79, 38 });
              // Unlike cases 1 to 3, this text is not passed through string.Format.
              break;
          default:
              // For an unknown index the box still opens, with a null message.
              message = null;
              break;
      }
      #endregion

      byte[] buffer = { 0x8e, 0x66, 0xdf, 0x30, 0x34, 0xeb, 0xd2, 0xc3, 0x78,
                          0xce, 0xd2, 0xd2, 0x18, 0x79, 0x73, 0x9c, 0xf9, 0x69, 0xae,
                          0xb1, 0xff, 0x5e, 0x96, 0x11 };
      // Blocks until the user closes the box; the caption is the S.lit result for buffer.
      MessageBox.Show((System.Windows.Forms.IWin32Window)iControl, message, S.lit(buffer));

      // Cleared outside the lock and only after the box closes, which lets the next call show a
      // box again.
      Showing = false;
    }
	}
}
