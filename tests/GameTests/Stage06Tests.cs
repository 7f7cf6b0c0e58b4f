namespace GameTests { }
