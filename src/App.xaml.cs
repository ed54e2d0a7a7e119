namespace TestRec {
    public partial class App : System.Windows.Application {
    }
}
