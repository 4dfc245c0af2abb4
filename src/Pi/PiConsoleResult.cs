/*
 * Result object a console command fills in while callers poll IsDone. Reset clears the output,
 * message, code and error flag but leaves IsDone unchanged.
 */
namespace Pi
{

    /// <summary>
    /// 命令运行结果. 一旦结果.IsDone==true, 命令运行完毕.
    /// </summary>
    public class PiConsoleResult
    {
        public string Output;
        public bool Error;
        public string Message;
        public int Code;
        public bool IsDone;

        public PiConsoleResult()
        { }

        public void Reset()
        {
            Output = string.Empty;
            Message = string.Empty;
            Code = 0;
            Error = false;
        }
    }
}
