// The add-in's trace (MTrace, MTraceFunc, MTraceLevel) is the shared one of Welvidor.RevitCommonUtils.Trace,
// which hands its lines on to the add-ins' log (BelviLixLog); the names point there in every file.
global using MTrace = Welvidor.RevitCommonUtils.Trace.MTrace;
global using MTraceFunc = Welvidor.RevitCommonUtils.Trace.MTraceFunc;
global using MTraceLevel = Welvidor.RevitCommonUtils.Trace.MTraceLevel;
