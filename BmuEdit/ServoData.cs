/*
 * Builds a table of servo settings for display. GetServoData fills the parameter item names and
 * column headers, then reads every parameter item from the given source once for each servo row.
 * There is one more header than there are parameters because the first column holds the servo
 * number.
 */
#region Using Directives
using System.Collections.Generic;
#endregion

namespace BmuEdit
{
    public class ServoData
    {
        public string Description = "Servo Data";

        // BMU item name or data types
        public List<string> ServoParameters = new List<string>(8);
        // Column headers for display
        public List<string> ServoColumnHeaders = new List<string>(9);
        // Values - outer iterator servo number
        public List<List<string>> Values = new List<List<string>>();

        public void GetServoData(BmuItemSource file)
        {
            ServoParameters.Clear();
            ServoParameters.Add("pServoFunction");
            ServoParameters.Add("pClosedLimitDegrees");
            ServoParameters.Add("pOpenLimitDegrees");
            ServoParameters.Add("pServoDeadband");
            ServoParameters.Add("pServoDegreesPer360mS");
            ServoParameters.Add("pServo90DegOhms");
            ServoParameters.Add("pServoPotOhms");
            ServoParameters.Add("pA2DAtZeroDegrees");

            ServoColumnHeaders.Clear();
            ServoColumnHeaders.Add("Servo");
            ServoColumnHeaders.Add("Function");
            ServoColumnHeaders.Add("Closed Limit");
            ServoColumnHeaders.Add("Open Limit");
            ServoColumnHeaders.Add("Deadband");
            ServoColumnHeaders.Add("Deg / 360 mS");
            ServoColumnHeaders.Add("90 Degree Ohms");
            ServoColumnHeaders.Add("Full Ohms");
            ServoColumnHeaders.Add("Zero (A2D)");

            // All three lists are cleared first, so calling GetServoData again replaces the table
            // instead of appending to it.
            Values.Clear();
            // Ten rows, for servos 0 to 9. Each row is the servo number followed by one string per
            // parameter, in ServoParameters order, so entry k+1 of a row lines up with header k+1.
            for (int i = 0; i < 10; i++ ) {
                List<string> values = new List<string>();
                values.Add(i.ToString()); 
                foreach (string s in ServoParameters)
                {
                    // Each parameter item is fetched again for every servo, and the servo index i
                    // is passed to it so that each row gets that servo's display string.
                    BmuItem b = file.GetItem(s);
                    values.Add(b.GetValueDisplayString(i));
                }
                Values.Add(values);
            }
        }
    }
}
