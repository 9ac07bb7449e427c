
w01The wanderer 