// The product database's unit ids, named ElmeTroSrv here and MagiQpdSrv in 048: one enum, kept in
// MagiQpdSrv; this name points at it.
global using ElmeTroSrv = MagiQpdSrv;
