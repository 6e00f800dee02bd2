using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using Devart.Shell.LanguageService;
using Devart.Shell.Vs;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio.TextManager.Interop;
using VelneNo.Syntax;
using VelneNo.Syntax.CodeCompletion;
using VsHost;
using Xunit;

namespace Backend.Tests.Vs
{
    // The Visual Studio hosted shell (parts 025 and 026, assembly Devart.Shell.Vs).
    [Collection("Program")]
    public class ShellVsTests
    {
        // Run as VsHost runs it (the shell package makes and starts VsShell on the IDE's services, after
        // the IDE's setup pass built its UI cache), the shell's documents, commands and windows are its Visual
        // Studio services, and a shell tool window is one of the IDE's tool window frames. In a process of its
        // own: the shell's service manager is one per process here.
        [Fact]
        public void VsShellStartsWithItsServices()
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(ShellHost).Assembly.Location + "\" --shell")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            string output;
            using (Process host = Process.Start(start))
            {
                output = host.StandardOutput.ReadToEnd();
                host.WaitForExit();
                Assert.True(host.ExitCode == 0, output + host.StandardError.ReadToEnd());
            }

            Assert.Contains("shell: Devart.Shell.Vs.VsShell", output);
            Assert.Contains("documents: Devart.Shell.Vs.VsDocumentService", output);
            Assert.Contains("commands: Devart.Shell.Vs.VsCommandService", output);
            Assert.Contains("windows: Devart.Shell.Vs.VsWindowService", output);
            Assert.Contains("output window: Devart.Shell.Vs.VsToolWindow 34e76e81-ee4a-11d0-ae2e-00a0c90fffc3", output);
        }

        // The shell's language service answers the editor's parse requests on a one-line buffer; the sink
        // records what it reports.
        [Fact]
        public void TextAuthoringScope_AnswersParseRequests()
        {
            // A buffer without the shell's source: no data tip.
            TextSpan span;
            Assert.Equal("", Parse(null, 0, ParseReason.QuickInfo, null).GetDataTipText(0, 0, out span));

            // The caret right after the outer ")" of "(a(b))": the outer pair.
            RecordingSink sink = new RecordingSink(ParseReason.HighlightBraces, 6);
            Parse("(a(b))", 6, ParseReason.HighlightBraces, sink);
            Assert.Equal("0-1 5-6", sink.Log);

            // A method tip after "f(a,g(b)," in "f(a,g(b),c)": the parentheses and commas of f's call, not g's.
            sink = new RecordingSink(ParseReason.MethodTip, 9);
            Parse("f(a,g(b),c)", 9, ParseReason.MethodTip, sink);
            Assert.Equal("f 1-10 (1 ,3 ,8 )10", sink.Log);
        }

        // The editor's side: the view's buffer is text lines, text stream and user data in one; its source's parser
        // offers the method "f" for method tips.
        private static TextAuthoringScope Parse(string text, int col, ParseReason reason, RecordingSink sink)
        {
            object member = StandIn.Create((name, a) => "f", typeof(IListMember), typeof(Devart.Shell.Repository.IDeclaration));
            object provider = StandIn.Create((name, a) => name == "get_Count" ? (object)1 : name == "get_Item" ? member : null, typeof(IListMembers));
            object lexer = StandIn.Create((name, a) =>
            {
                if (name == "CodeCompletion")
                {
                    ((CodeCompletionArgs)a[3]).NeedShow = true;
                    ((CodeCompletionArgs)a[3]).Provider = (IListMembers)provider;
                }
                return null;
            }, typeof(ICodeLexer), typeof(ISyntaxParser));
            object source = text == null ? null : StandIn.Create((name, a) => name == "get_Moniker" ? "a.sql" : name == "get_Lexer" ? lexer : null, typeof(ISource));
            object buffer = StandIn.Create((name, a) =>
            {
                switch (name)
                {
                    case "GetData": a[1] = source; return source == null ? Microsoft.VisualStudio.VSConstants.E_FAIL : 0;
                    case "GetPositionOfLineIndex": a[2] = a[1]; break;
                    case "GetSize": a[0] = text.Length; break;
                    case "GetStream": Marshal.WriteInt16((IntPtr)a[2], text[(int)a[0]]); break;
                    case "GetLineIndexOfPosition": a[1] = 0; a[2] = a[0]; break;
                }
                return null;
            }, typeof(IVsTextLines), typeof(IVsTextStream), typeof(IVsUserData));
            IVsTextView view = (IVsTextView)StandIn.Create((name, a) => { a[0] = buffer; return null; }, typeof(IVsTextView));
            LanguageService service = (LanguageService)FormatterServices.GetUninitializedObject(typeof(TestLanguageService));
            return new TextAuthoringScope(new ParseRequest(0, col, new TokenInfo(), text, "a.sql", reason, view, sink, true), service);
        }

        // Made without its constructor, which starts the idle loop of a running IDE.
        private sealed class TestLanguageService : BaseLanguageService
        {
            private TestLanguageService() : base(null) { }
            public override void OnSourceChanged(ISource oldSource, ISource newSource) { }
            public override IScanner GetScanner(IVsTextLines buffer) { return null; }
            public override string GetFormatFilterList() { return ""; }
        }

        private sealed class RecordingSink : AuthoringSink
        {
            public string Log = "";

            public RecordingSink(ParseReason reason, int col) : base(reason, 0, col, 10) { }

            public override void MatchPair(TextSpan span, TextSpan endContext, int priority) { Log += span.iStartIndex + "-" + span.iEndIndex + " " + endContext.iStartIndex + "-" + endContext.iEndIndex; }
            public override void StartName(TextSpan span, string name) { Log += name + " " + span.iStartIndex + "-" + span.iEndIndex; }
            public override void StartParameters(TextSpan context) { Log += " (" + context.iStartIndex; }
            public override void NextParameter(TextSpan context) { Log += " ," + context.iStartIndex; }
            public override void EndParameters(TextSpan context) { Log += " )" + context.iStartIndex; }
        }

        // One object behind the IDE's interfaces, answering members by name (out arguments are set in the
        // argument array); a member it leaves unanswered returns S_OK or null.
        private sealed class StandIn : RealProxy, IRemotingTypeInfo
        {
            private readonly Func<string, object[], object> answer;
            private readonly Type[] types;

            private StandIn(Func<string, object[], object> answer, Type[] types) : base(types[0])
            {
                this.answer = answer;
                this.types = types;
            }

            public static object Create(Func<string, object[], object> answer, params Type[] types)
            {
                return new StandIn(answer, types).GetTransparentProxy();
            }

            public string TypeName { get; set; }

            public bool CanCastTo(Type fromType, object o)
            {
                return Array.Exists(types, t => fromType.IsAssignableFrom(t));
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                object[] args = call.Args;
                object result = answer(call.MethodName, args);
                if (result == null && ((MethodInfo)call.MethodBase).ReturnType == typeof(int))
                    result = 0;
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }
    }
}
