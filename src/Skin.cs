/*
 * Six skins numbered 0 to 5 in declared order; Default is 0.
 */
namespace Object_Desktop_Manager {
    public enum Skin {
        Default,
        Light,
        Dark,
        MidnightBlue,
        OceanBreeze,
        SunsetPro,
    }
}
