using OpenCvSharp;

/// <summary>
/// Draws a 320x240 camera picture of a filled form type 1 sheet: six marks, the form-type code, the
/// student's name and one field of bubbles (rows = questions from X1, columns = choices from Y1). As
/// the reader counts a white sample as marked, a marked bubble is left white and the others are dark.
/// </summary>
public static class SheetPicture
{
    // The warp maps the corner marks' top-left corners onto the 320x240 sheet.
    const double Left = 19, Top = 19, Width = 271, Height = 191;

    static Point At(double u, double v) => new Point(Left + u * Width / 320, Top + v * Height / 240);

    public static void Draw(string path, string typeCode, string name, int x1, int y1, int choices, params int[] answers)
    {
        using Mat img = new Mat(240, 320, MatType.CV_8UC3, Scalar.White);
        foreach (var (x, y) in new[] { (20, 20), (290, 20), (20, 210), (290, 210), (150, 5), (150, 225) })
            Cv2.Rectangle(img, new Rect(x, y, 10, 10), Scalar.Black, -1);
        for (int k = 0; k < typeCode.Length; k++)
            if (typeCode[k] == '0') Cv2.Circle(img, At(318, 168.3 - 20 * k), 4, Scalar.Black, -1);
        Cv2.PutText(img, name, At(66, 50), HersheyFonts.HersheySimplex, 0.5, Scalar.Black);
        for (int i = 0; i < answers.Length; i++)
            for (int j = 0; j < choices; j++)
            {
                Point c = At(27.013 + (j + y1) * 24.5, 218.6 - (i + x1) * 24);
                Cv2.Circle(img, c, answers[i] == j ? 7 : 6, Scalar.Black, answers[i] == j ? 1 : -1);
            }
        Cv2.ImWrite(path, img);
    }
}
