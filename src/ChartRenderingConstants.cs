/// <summary>
/// Holds fixed angle and percentage values, and the messages for chart kinds whose rendering is not
/// supported. Each full message is a chart type name followed by NotSupportedSuffix, so the suffix
/// can produce the same wording for a type that has no message of its own. The numbers are plain
/// ints with no units attached.
/// </summary>
internal class ChartRenderingConstants : RenderingConstantsBase
{
    internal const int Angle0 = 0;
    internal const int Angle45 = 45;
    internal const int Angle90 = 90;
    internal const int Percent100 = 100;
    internal const int Percent500 = 500;

    internal const string Area3DNotSupported = "3D Area Chart Rendering Not Supported";
    internal const string Bar3DNotSupported = "3D Bar Chart Rendering Not Supported";
    internal const string Column3DNotSupported = "3D Column Chart Rendering Not Supported";
    internal const string Line3DNotSupported = "3D Line Chart Rendering Not Supported";
    internal const string Pie3DNotSupported = "3D Pie Chart Rendering Not Supported";
    internal const string Surface3DNotSupported = "3D Surface Chart Rendering Not Supported";
    internal const string BarOfPieNotSupported = "Bar of Pie Chart Rendering Not Supported";
    internal const string PieOfPieNotSupported = "Pie of Pie Chart Rendering Not Supported";
    internal const string DoughnutNotSupported = "Doughnut Chart Rendering Not Supported";
    internal const string NotSupportedSuffix = " Chart Rendering Not Supported";
}
