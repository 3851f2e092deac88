/*
 * Three dialog outcomes; Negative is 0, the default value of this enum.
 */
namespace Object_Desktop_Manager {
    public enum DialogResult {
        Canceled = -1,
        Negative = 0,
        Affirmative = 1,
    }
}
