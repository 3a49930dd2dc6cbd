// The native core's part class is the product server's (MagiQpdSrv) part class.
global using partClassId = MagiQpdSrv.partClassId;
