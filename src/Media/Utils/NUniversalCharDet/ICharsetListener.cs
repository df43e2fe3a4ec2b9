/*
 * Defines a single callback, Report, that receives a charset name string.
 */
namespace Media.Utils.NUniversalCharDet{

    public interface ICharsetListener {
    
      void Report(string charset);
    
    }

}
