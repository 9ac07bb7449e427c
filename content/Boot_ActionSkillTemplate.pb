
UseCampingSetCamp (
