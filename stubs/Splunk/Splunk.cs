// Stand-in for Splunk MINT crash reporting: breadcrumbs are kept in memory and printed, nothing is sent.
using System.Collections.Generic;

public class Splunk
{
    private static Splunk s_Instance;

    private readonly List<string> m_BreadCrumbs = new List<string>();

    public static Splunk GetInstance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new Splunk();
            }
            return s_Instance;
        }
    }

    public void BreadCrumb(string crumb)
    {
        m_BreadCrumbs.Add(crumb);
        System.Console.WriteLine("Splunk breadcrumb: " + crumb);
    }
}
