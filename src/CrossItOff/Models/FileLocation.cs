/*
 * Save targets. PicFolder and Custom are aliases with the values of SharedImage and Location.
 */
namespace CrossItOff.Models {
    public enum FileLocation {
        SharedImage,
        PicFolder = SharedImage,
        Location,
        Custom = Location,
        TemporarySharedStorage,
        LocalUserStorage
    }
}
